<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:variable name="title">选择</xsl:variable>
  <xsl:template match="Data" mode="body">
    <form method="post"><input name="SearchValue" value="{PageInfo/SearchValue}"/> <input type="submit" value="查询"/></form>
    <table class="grid">
      <xsl:for-each select="MID_SEARCH">
        <tr><td><a href="#" onclick="return pick('{VALUE}', this.textContent)"><xsl:value-of select="NAME"/></a></td></tr>
      </xsl:for-each>
    </table>
    <script>
      function pick(value, name) {
        var field = '<xsl:value-of select="PageInfo/Field"/>', f = opener.document.forms['main'];
        f[field].value = name;
        f[field.replace('.', '.hd')].value = value;
        window.close();
        return false;
      }
    </script>
  </xsl:template>
</xsl:stylesheet>
