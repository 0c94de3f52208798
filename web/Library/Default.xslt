<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:variable name="title">登录</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:comment>Clip</xsl:comment>
    <form method="post" onsubmit="return login(this)">
      <table class="grid">
        <tr><th>单位编码</th><td><input name="Login.ORG_CODE" value="{Login/ORG_CODE}"/></td></tr>
        <tr><th>登录名</th><td><input name="Login.LoginName" value="{Login/LastLoginName}"/></td></tr>
        <tr><th>密码</th><td><input type="password" name="Login.LoginPass"/></td></tr>
      </table>
      <p><input type="submit" value="登录"/> <span id="error" class="errors"/></p>
      <p>今天是 <xsl:value-of select="SysDate/DateTime"/></p>
    </form>
    <script>
      function login(f) {
        var x = new XMLHttpRequest();
        x.open('POST', location.href, true);
        x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
        x.onload = function () {
          if (x.responseText.indexOf('OK') == 0) top.location.href = x.responseText.substring(2);
          else document.getElementById('error').textContent = x.responseText;
        };
        var data = [];
        for (var i = 0; i &lt; f.elements.length; i++)
          if (f.elements[i].name) data.push(encodeURIComponent(f.elements[i].name) + '=' + encodeURIComponent(f.elements[i].value));
        x.send(data.join('&amp;'));
        return false;
      }
    </script>
  </xsl:template>
</xsl:stylesheet>
