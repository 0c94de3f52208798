<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:import href="OrgMove.xslt"/>
  <xsl:variable name="title">合并组织机构</xsl:variable>
  <xsl:variable name="button">合并到</xsl:variable>
</xsl:stylesheet>
