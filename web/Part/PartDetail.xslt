<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="PartInsert.xslt"/>
  <xsl:variable name="title">角色</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="detail"><xsl:with-param name="row" select="UR_PART"/><xsl:with-param name="fields" select="$fields"/></xsl:call-template>
    <p class="bar"><a href="WebInitPage.aspx?Source=NewRightMaintainUpdatePage&amp;ID={$info/ID}&amp;RetURL=WebDetailPage.aspx%3FSource%3DPartDataSet%26ID%3D{$info/ID}">设置权限</a></p>
    <h3>角色用户</h3>
    <table class="grid"><xsl:for-each select="UR_PART_USERS"><tr><td><a href="WebDetailPage.aspx?Source=UsersInfo&amp;ID={USER_ID}"><xsl:value-of select="USER_NAME"/></a></td><td><xsl:value-of select="ORG_NAME"/></td></tr></xsl:for-each></table>
  </xsl:template>
</xsl:stylesheet>
