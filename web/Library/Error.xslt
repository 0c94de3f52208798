<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:variable name="title" select="/Data/Error/PageTitle"/>
  <xsl:template match="Data" mode="body">
    <h3 class="errors"><xsl:value-of select="Error/ErrorTitle"/></h3>
    <p><xsl:value-of select="Error/ErrorBody"/></p>
    <p><a href="javascript:history.back()">返回</a></p>
  </xsl:template>
</xsl:stylesheet>
