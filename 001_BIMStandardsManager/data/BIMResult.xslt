<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the ModelResults XML of a review session (Session.buildXml) into the HTML report.
     OutputMessage already holds HTML, so it is copied without escaping. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" encoding="utf-8"/>

  <xsl:template match="/ModelResults">
    <html>
      <head>
        <title>Model Review report - <xsl:value-of select="ModelInfo/Name"/></title>
      </head>
      <body>
        <h1>Model Review report</h1>
        <h2>Model</h2>
        <table border="1">
          <tr><th>Name</th><td><xsl:value-of select="ModelInfo/Name"/></td></tr>
          <tr><th>Path</th><td><xsl:value-of select="ModelInfo/Path"/></td></tr>
          <tr><th>Check file</th><td><xsl:value-of select="CheckFile/Name"/></td></tr>
        </table>
        <h2>Host application</h2>
        <table border="1">
          <tr><th>Application</th><td><xsl:value-of select="RevitInfo/Application"/></td></tr>
          <tr><th>Version</th><td><xsl:value-of select="RevitInfo/Version"/></td></tr>
          <tr><th>Build</th><td><xsl:value-of select="RevitInfo/Build"/></td></tr>
        </table>
        <h2>Summary</h2>
        <table border="1">
          <tr><th>Passed</th><td><xsl:value-of select="Summary/NumPassed"/></td></tr>
          <tr><th>Failed</th><td><xsl:value-of select="Summary/NumFailed"/></td></tr>
          <tr><th>Skipped</th><td><xsl:value-of select="Summary/NumSkipped"/></td></tr>
        </table>
        <h2>Check results</h2>
        <xsl:apply-templates select="CheckResults/CheckResult"/>
        <xsl:if test="EmbeddedFamilies/EmbeddedFamily">
          <h2>Embedded families</h2>
          <xsl:for-each select="EmbeddedFamilies/EmbeddedFamily">
            <h3>Family: <xsl:value-of select="@Name"/></h3>
            <xsl:apply-templates select="CheckResults/CheckResult"/>
          </xsl:for-each>
        </xsl:if>
      </body>
    </html>
  </xsl:template>

  <xsl:template match="CheckResult">
    <h3><xsl:value-of select="Name"/></h3>
    <table border="1">
      <tr><th>Category</th><td><xsl:value-of select="Category"/></td></tr>
      <tr><th>Status</th><td><xsl:value-of select="Status"/></td></tr>
      <tr><th>Correction status</th><td><xsl:value-of select="CorrectionStatus"/></td></tr>
    </table>
    <div><xsl:value-of select="OutputMessage" disable-output-escaping="yes"/></div>
    <hr/>
  </xsl:template>
</xsl:stylesheet>
