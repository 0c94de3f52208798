<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">用户资料</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="list">
      <xsl:with-param name="rows" select="UR_USERS"/>
      <xsl:with-param name="cols"><f n="USER_NAME" order="1">用户姓名</f><f n="USER_LOGIN_NAME" order="2">登录名</f><f n="USER_ORG_ID" type="pick">所属公司</f>
        <f n="USER_PHONE" order="3">电话</f><f n="USER_MOBILE" order="4">手机</f><f n="USER_EMAIL" order="5">电子邮件</f><f n="USER_ACTIVE" type="yesno" order="6">有效</f></xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
