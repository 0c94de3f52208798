<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">首页</xsl:variable>
  <xsl:template match="Data" mode="body">
    <p class="bar">
      <a href="WebInitPage.aspx?Source=HomePage&amp;Date={DateOther/Prev}">上个月</a>
      <b><xsl:value-of select="DateOther/Year"/>年<xsl:value-of select="DateOther/Month"/>月</b>
      <a href="WebInitPage.aspx?Source=HomePage&amp;Date={DateOther/Next}">下个月</a>
    </p>
    <table class="grid">
      <tr><xsl:for-each select="DateDescription[position() &lt; 8]"><th><xsl:value-of select="WeekName"/></th></xsl:for-each></tr>
      <xsl:for-each select="DateDescription[position() mod 7 = 1]">
        <tr>
          <xsl:for-each select=". | following-sibling::DateDescription[position() &lt; 7]">
            <td title="{LongDate}">
              <xsl:if test="Month != /Data/DateOther/Month"><xsl:attribute name="style">color:#aaa</xsl:attribute></xsl:if>
              <xsl:if test="Date = /Data/DateOther/Now"><xsl:attribute name="style">background:#ffe9a8</xsl:attribute></xsl:if>
              <b><xsl:value-of select="Day"/></b><br/><small><xsl:value-of select="ChName"/></small>
            </td>
          </xsl:for-each>
        </tr>
      </xsl:for-each>
    </table>
    <xsl:if test="BUSY">
      <p class="bar">本店状态：<b><xsl:value-of select="CD_BUSY[CODE_VALUE = /Data/BUSY/ORG_UNUSED1]/CODE_NAME"/></b> 改为：
        <xsl:for-each select="CD_BUSY"><a href="WebInitPage.aspx?Source=ChangeShopStatus&amp;Status={CODE_VALUE}"><xsl:value-of select="CODE_NAME"/></a></xsl:for-each>
      </p>
    </xsl:if>
  </xsl:template>
</xsl:stylesheet>
