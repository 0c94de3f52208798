<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">代码表</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:variable name="t" select="CODE_TABLE_LIST/DTB_TABLE_NAME"/>
    <xsl:call-template name="detail">
      <xsl:with-param name="row" select="CODE_TABLE_LIST"/>
      <xsl:with-param name="fields"><f n="DTC_DISPLAY_NAME">名称</f><f n="DTB_TABLE_NAME">表名</f><f n="DTC_DESC">说明</f><f n="DTC_DEFAULT_NAME">默认值</f></xsl:with-param>
    </xsl:call-template>
    <form method="post">
      <input type="hidden" name="CODE_TABLE_LIST.DTB_ID" value="{CODE_TABLE_LIST/DTB_ID}"/>
      <table class="grid">
        <tr><th>代码</th><th>名称</th></tr>
        <xsl:for-each select="CODE_TABLE | PageInfo">
          <tr><td><input name="{$t}.CODE_VALUE" value="{CODE_VALUE}"/></td><td><input name="{$t}.CODE_NAME" value="{CODE_NAME}"/></td></tr>
        </xsl:for-each>
      </table>
      <p>末行为新增行；清空代码即删除该行。 <input type="submit" value="保存"/></p>
    </form>
  </xsl:template>
</xsl:stylesheet>
