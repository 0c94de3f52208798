<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="UsersInfoInsert.xslt"/>
  <xsl:variable name="title">修改个人资料</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="form"><xsl:with-param name="row" select="UR_USERS"/><xsl:with-param name="fields"><f n="USER_NAME">用户姓名</f><xsl:copy-of select="$own"/></xsl:with-param></xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
