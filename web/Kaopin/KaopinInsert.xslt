<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="../Library/Common.xslt"/>
  <xsl:variable name="title">新增考评</xsl:variable>
  <xsl:template match="Data" mode="body">
    <xsl:call-template name="form">
      <xsl:with-param name="row" select="SYS_KAOPIN"/>
      <xsl:with-param name="fields"><f n="SK_USER_ID" type="pick" pick="UR">被考评者</f><f n="SK_KR_ID" type="pick" pick="KR">考评原因</f><f n="SK_FENZHI">考评分值</f><f n="SK_DATE" type="date">考评时间</f><f n="SK_KAOPIN_MAN">考评人</f></xsl:with-param>
    </xsl:call-template>
    <script>var f = document.forms.main.elements, h = f['SYS_KAOPIN.hdSK_KR_ID'], k = h.value;
      setInterval(function () {
        if (h.value == k) return;
        k = h.value;
        fetch('WebSelectItemsPage.aspx?Source=SelectKR&amp;Value=' + k).then(function (r) { return r.text(); }).then(function (t) {
          var x = new DOMParser().parseFromString(t, 'text/xml').getElementsByTagName('*');
          for (var i = 0; i &lt; x.length; i++) if (f['SYS_KAOPIN.' + x[i].nodeName]) f['SYS_KAOPIN.' + x[i].nodeName].value = x[i].textContent;
        });
      }, 300);</script>
  </xsl:template>
</xsl:stylesheet>
