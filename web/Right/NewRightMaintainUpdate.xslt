<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">角色权限</xsl:variable>
  <xsl:template match="Data" mode="body">
    <form method="post">
      <input type="hidden" name="SYS_FUNCTION.FN_ID"/><input type="hidden" name="SYS_SUB_FUNC.SF_ID"/>
      <xsl:call-template name="tree"><xsl:with-param name="parent" select="'-1'"/></xsl:call-template>
      <p><input type="submit" value="保存"/>&#160;<a href="javascript:history.back()">返回</a></p>
    </form>
  </xsl:template>
  <xsl:template name="tree">
    <xsl:param name="parent"/>
    <ul>
      <xsl:for-each select="$data/SYS_FUNCTION[FN_PARENT_ID=$parent]">
        <li><label><input type="checkbox" name="SYS_FUNCTION.FN_ID" value="{FN_ID}"><xsl:if test="$data/SYS_PART_FUNC[PF_FN_ID=current()/FN_ID]"><xsl:attribute name="checked">checked</xsl:attribute></xsl:if></input><xsl:value-of select="FN_NAME"/></label>
          <xsl:for-each select="$data/SYS_SUB_FUNC[SF_FN_ID=current()/FN_ID]">
            <label>&#160;[<input type="checkbox" name="SYS_SUB_FUNC.SF_ID" value="{SF_ID}"><xsl:if test="$data/SYS_PART_SUB_FUNC[PSF_SF_ID=current()/SF_ID]"><xsl:attribute name="checked">checked</xsl:attribute></xsl:if></input><xsl:value-of select="SF_NAME"/>]</label>
          </xsl:for-each>
          <xsl:if test="$data/SYS_FUNCTION[FN_PARENT_ID=current()/FN_ID]"><xsl:call-template name="tree"><xsl:with-param name="parent" select="FN_ID"/></xsl:call-template></xsl:if>
        </li>
      </xsl:for-each>
    </ul>
  </xsl:template>
</xsl:stylesheet>
