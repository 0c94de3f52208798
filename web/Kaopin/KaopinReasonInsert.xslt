<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">新增考评原因</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="form">
      <xsl:with-param name="row" select="SYS_KAOPIN_REASON"/>
      <xsl:with-param name="fields"><f n="KR_REASON">考评原因</f><f n="KR_FENZHI">考评分值</f></xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
