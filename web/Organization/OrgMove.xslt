<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">移动组织机构</xsl:variable>
  <xsl:variable name="button">移动到</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="form">
      <xsl:with-param name="row" select="ORG_MOVE|ORG_MERGE"/>
      <xsl:with-param name="button" select="$button"/>
      <xsl:with-param name="fields"><f n="ORG_ID" type="hidden"/><f n="ORG_NAME" type="hidden"/><f n="ORG_NAME" type="show">机构</f><f n="DEST_ID" type="pick" pick="OG">目标机构</f></xsl:with-param>
    </xsl:call-template>
  </xsl:template>
</xsl:stylesheet>
