<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">新增角色</xsl:variable>
  <xsl:variable name="fields"><f n="PART_NAME">角色名称</f><f n="PART_DESC" type="textarea">描述</f></xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="form"><xsl:with-param name="row" select="UR_PART"/><xsl:with-param name="fields" select="$fields"/></xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
