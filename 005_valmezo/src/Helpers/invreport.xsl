<?xml version="1.0" encoding="utf-8"?>
<!-- The conversion report of XmlReportHelper.PrepareHtml: the report's XML as an HTML page (e-mail body).
     Each key between triple dollar signs stands for that string of vcclient, put in by XmlReportHelper.ParseXsl. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/report">
    <html>
      <head><title><xsl:value-of select="title/name"/></title></head>
      <body>
        <h2><xsl:value-of select="title/@product"/>: <xsl:value-of select="title/name"/></h2>
        <p><xsl:value-of select="title/date"/></p>
        <table border="1" cellpadding="3" cellspacing="0">
          <tr>
            <th>$$$Xml_Source$$$</th>
            <td><xsl:value-of select="job/detail/source/@name"/> (<xsl:value-of select="job/detail/source/@OS"/>)
              <xsl:for-each select="job/detail/source/disks/disk"><br/><xsl:value-of select="."/>: <xsl:value-of select="@size"/>, <xsl:value-of select="@file-system"/></xsl:for-each>
            </td>
          </tr>
          <tr>
            <th>$$$Xml_Target$$$</th>
            <td><xsl:value-of select="job/detail/target/@server"/>: <xsl:value-of select="job/detail/target/@vm-name"/>
              <xsl:for-each select="job/detail/target/disks/disk"><br/><xsl:value-of select="."/></xsl:for-each>
            </td>
          </tr>
        </table>
        <table border="1" cellpadding="3" cellspacing="0">
          <tr><th>$$$Xml_Status$$$</th><th>$$$Xml_Start$$$</th><th>$$$Xml_Finish$$$</th><th>$$$Xml_Elapsed$$$</th><th>$$$Xml_Transfer$$$</th><th>$$$Xml_Mode$$$</th><th>$$$Xml_Notes$$$</th></tr>
          <xsl:for-each select="migration/run">
            <tr>
              <td><xsl:if test="status/@error = '1'"><xsl:attribute name="style">color:red</xsl:attribute></xsl:if><xsl:value-of select="status"/></td>
              <td><xsl:value-of select="start"/></td>
              <td><xsl:value-of select="finish"/></td>
              <td><xsl:value-of select="elapsed"/></td>
              <td><xsl:value-of select="transfer"/></td>
              <td><xsl:value-of select="mode"/></td>
              <td><xsl:value-of select="notes"/><xsl:if test="notes/@errmsg != ''"><br/><xsl:value-of select="notes/@errmsg"/></xsl:if></td>
            </tr>
          </xsl:for-each>
        </table>
        <p><xsl:value-of select="copyright/@product"/><xsl:text> </xsl:text><xsl:value-of select="copyright/@version"/><xsl:text> </xsl:text><xsl:value-of select="copyright/@site"/></p>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
