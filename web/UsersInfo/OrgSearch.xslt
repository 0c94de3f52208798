<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">选择组织机构</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="list">
      <xsl:with-param name="rows" select="SYS_ORGANIZATION"/>
      <xsl:with-param name="cols">
        <f n="ORG_NAME" order="1">机构名称</f><f n="ORG_CODE">机构代码</f><f n="ORG_CITY" order="3">城市代码</f>
        <f n="ORG_ADDRESS" order="4">地址</f><f n="ORG_POST_CODE" order="5">邮编</f><f n="ORG_TELEPHONE" order="6">电话</f>
      </xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
