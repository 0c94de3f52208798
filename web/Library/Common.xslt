<?xml version="1.0" encoding="utf-8"?>
<!-- Shared layout of every view. A view includes this file (<xsl:include href="../Library/Common.xslt"/>), defines the
     global variable "title" and one template <xsl:template match="Data" mode="body">, and there calls "list", "form" or
     "detail" with the rows and a field list such as <f n="USER_NAME">Name</f>; attribute type="code|pick|date|yesno|password|
     hidden|textarea|show" with code="CD_..." or pick="OG" picks the input. The page's XML is /Data: one element per row,
     named after its table, plus PageInfo (query values, Table, Key, Can*, paging) and ErrorTable. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:msxsl="urn:schemas-microsoft-com:xslt" exclude-result-prefixes="msxsl">
  <xsl:output method="html" encoding="utf-8" indent="no"/>
  <xsl:variable name="data" select="/Data"/>
  <xsl:variable name="info" select="/Data/PageInfo"/>
  <xsl:variable name="source" select="$info/Source"/>

  <xsl:template match="/">
    <html>
      <head>
        <title><xsl:value-of select="$title"/></title>
        <style>
          body { font: 14px sans-serif; margin: 12px; }
          table.grid { border-collapse: collapse; } .grid td, .grid th { border: 1px solid #bbb; padding: 3px 8px; }
          .grid th { background: #e8eef6; text-align: left; } .errors { color: #b00; } .bar a { margin-right: 10px; }
        </style>
      </head>
      <body>
        <h2><xsl:value-of select="$title"/></h2>
        <xsl:if test="/Data/ErrorTable">
          <ul class="errors"><xsl:for-each select="/Data/ErrorTable"><li><xsl:value-of select="Description"/></li></xsl:for-each></ul>
        </xsl:if>
        <xsl:apply-templates select="Data" mode="body"/>
      </body>
    </html>
  </xsl:template>

  <!-- The text of field $f (an <f> element) of $row: code and picker fields show their names. -->
  <xsl:template name="text">
    <xsl:param name="row"/>
    <xsl:param name="f"/>
    <xsl:variable name="v" select="$row/*[name()=$f/@n]"/>
    <xsl:choose>
      <xsl:when test="$f/@code"><xsl:value-of select="$data/*[name()=$f/@code][CODE_VALUE=$v]/CODE_NAME"/></xsl:when>
      <xsl:when test="$f/@type='pick'"><xsl:value-of select="$row/*[name()=concat($f/@n,'_NAME')]"/></xsl:when>
      <xsl:when test="$f/@type='yesno'"><xsl:if test="$v='1'">是</xsl:if><xsl:if test="$v='0'">否</xsl:if></xsl:when>
      <xsl:otherwise><xsl:value-of select="$v"/></xsl:otherwise>
    </xsl:choose>
  </xsl:template>

  <!-- A table of $rows with the columns $cols, links to the record pages the data set allows, paging, and a search form
       unless $search is false(). -->
  <xsl:template name="list">
    <xsl:param name="rows"/>
    <xsl:param name="cols"/>
    <xsl:param name="search" select="true()"/>
    <xsl:variable name="c" select="msxsl:node-set($cols)/f"/>
    <xsl:variable name="key" select="$info/Key"/>
    <xsl:variable name="base" select="concat('WebListPage.aspx?Source=', $source, '&amp;ID=', $info/ID, '&amp;SearchField=', $info/SearchField, '&amp;SearchValue=', $info/SearchValue)"/>
    <form method="get" action="WebListPage.aspx"><xsl:if test="not($search)"><xsl:attribute name="style">display:none</xsl:attribute></xsl:if>
      <input type="hidden" name="Source" value="{$source}"/>
      <input type="hidden" name="ID" value="{$info/ID}"/>
      <select name="SearchField">
        <xsl:for-each select="$c[not(@type) or @type='date']">
          <option value="{@n}"><xsl:if test="@n=$info/SearchField"><xsl:attribute name="selected">selected</xsl:attribute></xsl:if><xsl:value-of select="."/></option>
        </xsl:for-each>
      </select>
      <input name="SearchValue" value="{$info/SearchValue}"/> <input type="submit" value="查询"/>
    </form>
    <xsl:if test="$info/CanInsert=1"><p class="bar"><a href="WebInsertPage.aspx?Source={$source}">新增</a></p></xsl:if>
    <table class="grid">
      <tr>
        <xsl:for-each select="$c">
          <th><xsl:choose>
            <xsl:when test="@order"><a href="{$base}&amp;Order={@order}&amp;Desc={number($info/Order=@order and not($info/Desc=1))}"><xsl:value-of select="."/></a></xsl:when>
            <xsl:otherwise><xsl:value-of select="."/></xsl:otherwise>
          </xsl:choose></th>
        </xsl:for-each>
        <th/>
      </tr>
      <xsl:for-each select="$rows">
        <xsl:variable name="row" select="."/>
        <xsl:variable name="id" select="*[name()=$key]"/>
        <tr>
          <xsl:for-each select="$c"><td><xsl:call-template name="text"><xsl:with-param name="row" select="$row"/><xsl:with-param name="f" select="."/></xsl:call-template></td></xsl:for-each>
          <td class="bar">
            <xsl:if test="$info/CanDetail=1"><a href="WebDetailPage.aspx?Source={$source}&amp;ID={$id}">详细</a></xsl:if>
            <xsl:if test="$info/CanUpdate=1"><a href="WebUpdatePage.aspx?Source={$source}&amp;ID={$id}">修改</a></xsl:if>
            <xsl:if test="$info/CanDelete=1"><a href="WebDeletePage.aspx?Source={$source}&amp;ID={$id}">删除</a></xsl:if>
          </td>
        </tr>
      </xsl:for-each>
    </table>
    <p class="bar">共 <xsl:value-of select="$info/RecordCount"/> 条，第 <xsl:value-of select="$info/PageNumber"/>/<xsl:value-of select="$info/PageCount"/> 页
      <xsl:variable name="paged" select="concat($base, '&amp;Order=', $info/Order, '&amp;Desc=', $info/Desc, '&amp;Page=')"/>
      <xsl:if test="$info/PageNumber &gt; 1"> <a href="{$paged}{$info/PageNumber - 1}">上一页</a></xsl:if>
      <xsl:if test="$info/PageNumber &lt; $info/PageCount"> <a href="{$paged}{$info/PageNumber + 1}">下一页</a></xsl:if>
    </p>
  </xsl:template>

  <!-- A posted form of the fields $fields of $row; input names are TABLE.FIELD ($table), a picker also posts TABLE.hdFIELD. -->
  <xsl:template name="form">
    <xsl:param name="row"/>
    <xsl:param name="table" select="name($row)"/>
    <xsl:param name="fields"/>
    <xsl:param name="button" select="'保存'"/>
    <form method="post" name="main">
      <table class="grid">
        <xsl:for-each select="msxsl:node-set($fields)/f">
          <xsl:variable name="n" select="concat($table, '.', @n)"/>
          <xsl:variable name="v" select="$row/*[name()=current()/@n]"/>
          <xsl:choose>
            <xsl:when test="@type='hidden'"><input type="hidden" name="{$n}" value="{$v}"/></xsl:when>
            <xsl:otherwise>
              <tr><th><xsl:value-of select="."/></th><td>
                <xsl:choose>
                  <xsl:when test="@code or @type='yesno'">
                    <select name="{$n}">
                      <option value=""/>
                      <xsl:variable name="options">
                        <xsl:choose>
                          <xsl:when test="@code"><xsl:for-each select="$data/*[name()=current()/@code]"><o v="{CODE_VALUE}"><xsl:value-of select="CODE_NAME"/></o></xsl:for-each></xsl:when>
                          <xsl:otherwise><o v="1">是</o><o v="0">否</o></xsl:otherwise>
                        </xsl:choose>
                      </xsl:variable>
                      <xsl:for-each select="msxsl:node-set($options)/o">
                        <option value="{@v}"><xsl:if test="@v=$v"><xsl:attribute name="selected">selected</xsl:attribute></xsl:if><xsl:value-of select="."/></option>
                      </xsl:for-each>
                    </select>
                  </xsl:when>
                  <xsl:when test="@type='pick'">
                    <xsl:variable name="shown" select="$row/*[name()=concat(current()/@n,'_NAME')]"/>
                    <xsl:variable name="hd" select="$row/*[name()=concat('hd',current()/@n)]"/>
                    <input name="{$n}" value="{$shown}{$v[not($shown)]}" onchange="if(this.value=='')this.form['{$table}.hd{@n}'].value=''"/>
                    <input type="hidden" name="{$table}.hd{@n}" value="{$hd}{$v[not($hd)]}"/>
                    <input type="button" value="选择" onclick="window.open('WebInitPage.aspx?Source=MidSearchPage&amp;SearchType={@pick}&amp;Field={$n}','pick','width=420,height=480,scrollbars=yes')"/>
                  </xsl:when>
                  <xsl:when test="@type='textarea'"><textarea name="{$n}" rows="3" cols="40"><xsl:value-of select="$v"/></textarea></xsl:when>
                  <xsl:when test="@type='show'"><xsl:value-of select="$v"/></xsl:when>
                  <xsl:when test="@type='password'"><input type="password" name="{$n}"/></xsl:when>
                  <xsl:otherwise><input name="{$n}" value="{$v}"/></xsl:otherwise>
                </xsl:choose>
              </td></tr>
            </xsl:otherwise>
          </xsl:choose>
        </xsl:for-each>
      </table>
      <p><input type="submit" value="{$button}"/>&#160;<a href="javascript:history.back()">返回</a></p>
    </form>
  </xsl:template>

  <!-- The fields $fields of $row as text, with links to the other pages of the record. -->
  <xsl:template name="detail">
    <xsl:param name="row"/>
    <xsl:param name="fields"/>
    <table class="grid">
      <xsl:for-each select="msxsl:node-set($fields)/f">
        <tr><th><xsl:value-of select="."/></th><td><xsl:call-template name="text"><xsl:with-param name="row" select="$row"/><xsl:with-param name="f" select="."/></xsl:call-template></td></tr>
      </xsl:for-each>
    </table>
    <p class="bar">
      <xsl:if test="$info/CanUpdate=1"><a href="WebUpdatePage.aspx?Source={$source}&amp;ID={$info/ID}">修改</a></xsl:if>
      <xsl:if test="$info/CanDelete=1"><a href="WebDeletePage.aspx?Source={$source}&amp;ID={$info/ID}">删除</a></xsl:if>
      <xsl:if test="$info/CanList=1"><a href="WebListPage.aspx?Source={$source}">返回列表</a></xsl:if>
    </p>
  </xsl:template>
</xsl:stylesheet>
