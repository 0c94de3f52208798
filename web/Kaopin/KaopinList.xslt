<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">考评</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="list">
      <xsl:with-param name="rows" select="SYS_KAOPIN"/>
      <xsl:with-param name="cols"><f n="SK_DATE" order="1">考评时间</f><f n="SK_USER_ID" type="pick" order="3">被考评者</f><f n="SK_KR_ID" type="pick" order="4">考评原因</f><f n="SK_FENZHI" order="5">考评分值</f><f n="SK_KAOPIN_MAN" order="2">考评人</f></xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
