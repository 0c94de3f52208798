<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">分配角色</xsl:variable>
  <xsl:template match="Data" mode="body">
    <form method="post" onsubmit="this['SELECT_PART.REG_PART'].value=[].map.call(this.querySelectorAll('input[name=part]:checked'),function(c){{return c.value}}).join(',')">
      <p><xsl:value-of select="UR_USERS/USER_NAME"/>（<xsl:value-of select="UR_USERS/USER_LOGIN_NAME"/>）的角色：</p>
      <input type="hidden" name="UR_USERS.USER_ID" value="{UR_USERS/USER_ID}"/>
      <input type="hidden" name="SELECT_PART.REG_PART" value="{USER_PART/REG_PART}"/>
      <xsl:for-each select="CD_REG_PART|CD_UNREG_PART">
        <label><input type="checkbox" name="part" value="{CODE_VALUE}"><xsl:if test="self::CD_REG_PART"><xsl:attribute name="checked">checked</xsl:attribute></xsl:if></input><xsl:value-of select="CODE_NAME"/></label><br/>
      </xsl:for-each>
      <p><input type="submit" value="保存"/>&#160;<a href="javascript:history.back()">返回</a></p>
    </form>
  </xsl:template>
</xsl:stylesheet>
