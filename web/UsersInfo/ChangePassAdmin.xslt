<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">设置用户密码</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="form"><xsl:with-param name="row" select="UR_USERS"/><xsl:with-param name="fields"><f n="USER_ID" type="hidden"/><f n="USER_LOGIN_NAME" type="show">登录名</f>
      <f n="USER_LOGIN_PASSWD" type="password">新密码</f><f n="USER_CONFIRM_PASSWD" type="password">确认新密码</f></xsl:with-param></xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
