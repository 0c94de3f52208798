<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">考评</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="detail">
      <xsl:with-param name="row" select="SYS_KAOPIN"/>
      <xsl:with-param name="fields"><f n="SK_USER_ID" type="pick">被考评者</f><f n="SK_KR_ID" type="pick">考评原因</f><f n="SK_FENZHI">考评分值</f><f n="SK_DATE">考评时间</f><f n="SK_KAOPIN_MAN">考评人</f><f n="SK_CREATE_ID" type="pick">创建人</f><f n="SK_CREATE_DATE">创建时间</f><f n="SK_UPDATE_ID" type="pick">修改人</f><f n="SK_UPDATE_DATE">修改时间</f></xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
