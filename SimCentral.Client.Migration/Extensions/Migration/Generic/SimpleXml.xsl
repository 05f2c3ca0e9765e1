<?xml version="1.0" encoding="utf-8"?>
<!-- The generic XML flowsheet: a simulation written as the server's simulation file (.simx) is,
     without its schema namespace (Simulation, Name, FlowSheet, Models, Connections, ...). Each element
     goes into the schema namespace the server reads; attributes and text are kept. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="utf-8" indent="yes" />
  <xsl:template match="*">
    <xsl:element name="{local-name()}" namespace="http://ZaldeLin.Com/NextGenSim/Schema2.0.0">
      <xsl:copy-of select="@*" />
      <xsl:apply-templates />
    </xsl:element>
  </xsl:template>
</xsl:stylesheet>
