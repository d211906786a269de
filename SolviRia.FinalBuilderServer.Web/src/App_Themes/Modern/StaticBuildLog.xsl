<?xml version="1.0" encoding="utf-8"?>
<!-- The static build log: one table row per log row; message rows (id "msg...") fold with showHide/domCollapseAll. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" omit-xml-declaration="yes" indent="no" />
  <xsl:template match="/">
    <a href="javascript:domCollapseAll(1)">Show messages</a> | <a href="javascript:domCollapseAll(0)">Hide messages</a>
    <table class="projects staticLog">
      <tr><th>Action</th><th>Started</th><th>Finished</th><th>Result</th></tr>
      <xsl:apply-templates select="*/BuildLogRowDef[RowType != 3]" />
    </table>
  </xsl:template>
  <xsl:template match="BuildLogRowDef">
    <tr>
      <td><xsl:value-of select="Text" /></td>
      <td><xsl:value-of select="substring(StartTime, 12, 8)" /></td>
      <td><xsl:value-of select="substring(EndTime, 12, 8)" /></td>
      <td>
        <xsl:choose>
          <xsl:when test="Status = 6">Failed</xsl:when>
          <xsl:when test="Status = 7">Failed (ignored)</xsl:when>
          <xsl:when test="TheResult = 'true'">Success</xsl:when>
          <xsl:otherwise>Failed</xsl:otherwise>
        </xsl:choose>
      </td>
    </tr>
  </xsl:template>
  <xsl:template match="BuildLogRowDef[RowType = 4]">
    <tr id="msg{LogID}"><td colspan="4"><pre><xsl:value-of select="Text" /></pre></td></tr>
  </xsl:template>
</xsl:stylesheet>
