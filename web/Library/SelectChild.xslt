<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:variable name="title">选择下级</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:variable name="rows" select="*[name()=$info/Table]"/>
    <table class="grid">
      <tr><xsl:for-each select="$rows[1]/*"><th><xsl:value-of select="name()"/></th></xsl:for-each></tr>
      <xsl:for-each select="$rows"><tr><xsl:for-each select="*"><td><xsl:value-of select="."/></td></xsl:for-each></tr></xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
