<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="OrganizationInsert.xslt"/>
  <xsl:variable name="title">修改组织机构</xsl:variable>
  <xsl:variable name="parent"><f n="ORG_PARENT_ID_NAME" type="show">上级机构</f></xsl:variable>
</xsl:stylesheet>
