<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">分公司列表</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="list">
      <xsl:with-param name="rows" select="SYS_ORGANIZATION"/>
      <xsl:with-param name="cols">
        <f n="ORG_NAME" order="1">机构名称</f><f n="ORG_CODE" order="2">机构代码</f><f n="ORG_MANAGER" order="3">负责人</f>
        <f n="ORG_MANAGER_PHONE" order="4">负责人电话</f><f n="ORG_POST_CODE" order="5">邮编</f>
        <f n="ORG_BILL_ADDRESS" order="6">发票地址</f><f n="ORG_TELEPHONE" order="7">电话</f><f n="ORG_FAX" order="8">传真</f>
      </xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
