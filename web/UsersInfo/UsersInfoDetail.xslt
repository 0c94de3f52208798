<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="UsersInfoInsert.xslt"/>
  <xsl:variable name="title">用户资料</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="detail"><xsl:with-param name="row" select="UR_USERS"/><xsl:with-param name="fields" select="$fields"/></xsl:call-template>
    <p>角色：<xsl:for-each select="UR_USERS_PART"><xsl:value-of select="PART_NAME"/>&#160;</xsl:for-each></p>
    <p class="bar"><a href="WebUpdatePage.aspx?Source=UserPart&amp;ID={$info/ID}">分配角色</a><a href="WebUpdatePage.aspx?Source=AdminChgPwd&amp;ID={$info/ID}">设置密码</a></p>
  </xsl:template>
</xsl:stylesheet>
