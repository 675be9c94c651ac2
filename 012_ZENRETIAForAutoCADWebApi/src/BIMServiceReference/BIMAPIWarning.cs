namespace ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.2.0-preview1.23462.5")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://weltetro.de/BIMService/V1")]
    public class BIMAPIWarning : BIMAPIMessage
    {
    }
}
