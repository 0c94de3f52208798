<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:variable name="title">确认删除</xsl:variable>
  <xsl:template match="Data" mode="body">
    <table class="grid">
      <xsl:for-each select="*[name()=$info/Table]/*"><tr><th><xsl:value-of select="name()"/></th><td><xsl:value-of select="."/></td></tr></xsl:for-each>
    </table>
    <form method="post"><p>确定要删除这条记录吗？ <input type="submit" value="确认删除"/> <a href="javascript:history.back()">取消</a></p></form>
  </xsl:template>
</xsl:stylesheet>
