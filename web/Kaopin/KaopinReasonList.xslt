<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">考评原因</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="list">
      <xsl:with-param name="rows" select="SYS_KAOPIN_REASON"/>
      <xsl:with-param name="cols"><f n="KR_REASON" order="1">考评原因</f><f n="KR_FENZHI" order="2">考评分值</f></xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
