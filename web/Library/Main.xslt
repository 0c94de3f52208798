<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8"/>
  <xsl:template match="/Data">
    <html>
      <head><title>管理系统</title>
        <style>body { margin: 0; font: 14px sans-serif; } #menu { background: #2b4a75; padding: 8px; } #menu a { color: #fff; margin-right: 14px; }
          iframe { border: 0; width: 100%; height: calc(100vh - 40px); }</style></head>
      <body>
        <div id="menu">
          <a target="main" href="WebInitPage.aspx?Source=HomePage">首页</a>
          <a target="main" href="WebListPage.aspx?Source=Organization">组织机构</a>
          <a target="main" href="WebListPage.aspx?Source=UsersInfo">用户</a>
          <a target="main" href="WebListPage.aspx?Source=PartDataSet">角色</a>
          <a target="main" href="WebListPage.aspx?Source=Kaopin">考评</a>
          <a target="main" href="WebListPage.aspx?Source=KaopinReason">考评原因</a>
          <a target="main" href="WebListPage.aspx?Source=PersonKaopin">我的考评</a>
          <a target="main" href="WebListPage.aspx?Source=CodeTable">代码表</a>
          <a target="main" href="WebDetailPage.aspx?Source=PersoanlInfo">个人资料</a>
          <a target="main" href="WebUpdatePage.aspx?Source=ChgPwd">修改密码</a>
          <a target="_top" href="WebInitPage.aspx?Source=LogoutPage">退出 (<xsl:value-of select="PageInfo/UserName"/>)</a>
        </div>
        <iframe name="main" src="{PageInfo/Source}"/>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
