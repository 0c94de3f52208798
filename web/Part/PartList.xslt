<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">角色</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="list"><xsl:with-param name="rows" select="UR_PART"/><xsl:with-param name="cols"><f n="PART_NAME" order="1">角色名称</f><f n="PART_DESC">描述</f></xsl:with-param></xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
