<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">代码表</xsl:variable>
  <xsl:template match="Data" mode="body">
    <table class="grid">
      <tr><th>名称</th><th>表名</th><th>说明</th><th>默认值</th></tr>
      <xsl:for-each select="CODE_TABLE_LIST">
        <tr><td><a href="WebUpdatePage.aspx?Source=CodeTable&amp;ID={DTB_ID}"><xsl:value-of select="DTC_DISPLAY_NAME"/></a></td>
          <td><xsl:value-of select="DTB_TABLE_NAME"/></td><td><xsl:value-of select="DTC_DESC"/></td><td><xsl:value-of select="DTC_DEFAULT_NAME"/></td></tr>
      </xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
