using System.Xml;
using Fieldbus.DAL;
using Xunit;

namespace Fieldbus.Tests
{
    public class XMLParserTests
    {
        private const string Iodd =
            "<IODevice><ProfileBody><DeviceIdentity vendorId=\"1\" deviceId=\"2\">" +
            "<DeviceVariantCollection><DeviceVariant productId=\"V1\"><ProductName textId=\"TI_Product\"/></DeviceVariant></DeviceVariantCollection>" +
            "</DeviceIdentity></ProfileBody>" +
            "<ExternalTextCollection><PrimaryLanguage xml:lang=\"en\">" +
            "<Text id=\"TI_Vendor\" value=\"Vendor\"/><Text id=\"TI_Product\" value=\"Valve terminal\"/>" +
            "</PrimaryLanguage></ExternalTextCollection></IODevice>";

        [Fact]
        public void IODDName_ResolvesProductNameTextId()
        {
            var doc = new XmlDocument();
            doc.LoadXml(Iodd);
            var parser = new XMLParser();
            var variant = (XmlElement)doc.GetElementsByTagName("DeviceVariant")[0];

            // As IODDConfigViewModel reads the product name of a chosen IODD file.
            Assert.Equal("Valve terminal", parser.IODDName(variant.ChildNodes[0].Attributes[0].Value, doc));
            Assert.Equal("TI_Missing", parser.IODDName("TI_Missing", doc));
        }

        [Fact]
        public void GetParamValueForIndex_TakesBitLengthFromTheSimpleDatatypeChild()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<Variable index=\"64\"><Name textId=\"TI_Product\"/><Datatype><SimpleDatatype bitLength=\"16\"/></Datatype></Variable>");

            // As IOLinkViewModel.LoadIODD reads each Variable of the device's IODD.
            new XMLParser().GetParamValueForIndex(out _, out _, out _, out _, "-", doc, doc.GetElementsByTagName("Datatype"), doc.DocumentElement, out string bitLength);

            Assert.Equal("16", bitLength);
        }
    }
}
