<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">新增用户</xsl:variable>
  <xsl:variable name="own">
    <f n="USER_SEX" code="CD_SEX">性别</f><f n="USER_BIRTHDAY">出生日期</f>
    <f n="USER_EDUCATION" code="CD_EDUCATION">学历</f><f n="USER_WORK_NO">工号</f><f n="USER_TITLE">职务</f>
    <f n="USER_PHONE">电话</f><f n="USER_MOBILE">手机</f><f n="USER_EMAIL">电子邮件</f><f n="USER_IDENT_NO">身份证号</f>
    <f n="USER_ORIGIN" type="pick" pick="SX">籍贯</f><f n="USER_AREA" type="pick" pick="SX">地区</f>
    <f n="USER_ADDRESS">地址</f><f n="USER_POSTAL">邮政编码</f><f n="USER_WORK_LIMIT">工作年限</f>
    <f n="USER_WORKED" type="textarea">工作经历</f><f n="USER_NOTE" type="textarea">备注</f>
  </xsl:variable>
  <xsl:variable name="fields">
    <f n="USER_NAME">用户姓名</f><f n="USER_LOGIN_NAME">登录名</f><f n="USER_ORG_ID" type="pick" pick="OG">所属公司</f><f n="USER_IN_DATE">入职日期</f>
    <xsl:copy-of select="$own"/>
    <f n="USER_ACTIVE" type="yesno">有效</f><f n="USER_OUT" type="yesno">离职</f><f n="USER_OUT_DATE">离职日期</f>
  </xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="form"><xsl:with-param name="row" select="UR_USERS"/><xsl:with-param name="fields" select="$fields"/></xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
