<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">组织机构</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:variable name="id" select="SYS_ORGANIZATION/ORG_ID"/>
    <xsl:variable name="go" select="concat('&amp;ID=', $id, '&amp;RetURL=WebDetailPage.aspx%3FSource%3DOrganization%26ID%3D', $id)"/>
    <xsl:call-template name="detail">
      <xsl:with-param name="row" select="SYS_ORGANIZATION"/>
      <xsl:with-param name="fields">
        <f n="ORG_NAME">机构名称</f><f n="ORG_CODE">机构代码</f><f n="ORG_PARENT_ID" type="pick">上级机构</f>
        <f n="ORG_LEVEL" code="CD_ORG_LEVEL">级别</f><f n="ORG_CITY" type="pick">城市</f><f n="ORG_ACTIVE" type="yesno">有效</f>
        <f n="ORG_MANAGER">负责人</f><f n="ORG_MANAGER_PHONE">负责人电话</f><f n="ORG_TELEPHONE">电话</f><f n="ORG_FAX">传真</f>
        <f n="ORG_EMAIL_ADDRESS">电子邮件</f><f n="ORG_POST_CODE">邮编</f><f n="ORG_ADDRESS">地址</f>
        <f n="ORG_BILL_ADDRESS">发票地址</f><f n="ORG_NOTE">备注</f><f n="ORG_UPDATE_DATE">修改时间</f>
      </xsl:with-param>
    </xsl:call-template>
    <p class="bar">
      <a href="WebInitPage.aspx?Source=OrganizationMovePage{$go}">移动</a>
      <a href="WebInitPage.aspx?Source=OrganizationMergePage{$go}">合并</a>
      <xsl:if test="SYS_ORGANIZATION/ORG_ACTIVE!=1"><a href="WebInitPage.aspx?Source=OrganizationEnable{$go}">启用</a></xsl:if>
      <xsl:if test="SYS_ORGANIZATION/ORG_ACTIVE=1"><a href="WebInitPage.aspx?Source=OrganizationDisable{$go}">注销</a></xsl:if>
    </p>
    <h3>下级机构</h3>
    <ul id="kids"/>
    <script>
      var x = new XMLHttpRequest();
      x.responseType = 'document';
      x.onload = function () {
        var r = x.response.querySelectorAll('table.grid tr'), h = [].map.call(r[0].cells, function (c) { return c.textContent; });
        for (var i = 1; i &lt; r.length; i++) {
          var a = kids.appendChild(document.createElement('li')).appendChild(document.createElement('a')), v = function (n) { return r[i].cells[h.indexOf(n)].textContent; };
          a.href = 'WebDetailPage.aspx?Source=Organization&amp;ID=' + v('ORG_ID');
          a.textContent = v('ORG_NAME');
        }
      };
      x.open('GET', 'WebListPage.aspx?Source=SelectChildOrg&amp;ID=<xsl:value-of select="$id"/>');
      x.send();
    </script>
    <h3>用户</h3>
    <table class="grid">
      <tr><th>姓名</th><th>职务</th><th>电话</th><th>手机</th><th>电子邮件</th></tr>
      <xsl:for-each select="DETAIL0"><tr><td><xsl:value-of select="USER_NAME"/></td><td><xsl:value-of select="USER_TITLE"/></td>
        <td><xsl:value-of select="USER_PHONE"/></td><td><xsl:value-of select="USER_MOBILE"/></td><td><xsl:value-of select="USER_EMAIL"/></td></tr></xsl:for-each>
    </table>
  </xsl:template>
</xsl:stylesheet>
