<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">新增组织机构</xsl:variable>
  <xsl:variable name="parent"><f n="ORG_PARENT_ID" type="pick" pick="OG">上级机构</f></xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="form">
      <xsl:with-param name="row" select="SYS_ORGANIZATION"/>
      <xsl:with-param name="fields">
        <f n="ORG_NAME">机构名称</f><f n="ORG_CODE">机构代码</f><xsl:copy-of select="$parent"/>
        <f n="ORG_LEVEL" code="CD_ORG_LEVEL">级别</f><f n="ORG_CITY" type="pick" pick="SX">城市</f>
        <f n="ORG_MANAGER">负责人</f><f n="ORG_MANAGER_PHONE">负责人电话</f><f n="ORG_TELEPHONE">电话</f><f n="ORG_FAX">传真</f>
        <f n="ORG_EMAIL_ADDRESS">电子邮件</f><f n="ORG_POST_CODE">邮编</f><f n="ORG_ADDRESS">地址</f>
        <f n="ORG_BILL_ADDRESS">发票地址</f><f n="ORG_NOTE" type="textarea">备注</f>
      </xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
