/*
 * Feeds XMLParser small hand-built IODD fragments, each shaped like the part its caller reads, and
 * checks what it extracts. That is a product name resolved through the external text collection,
 * or the data type and bit length of a variable, a record item or process data. These are read
 * either inline or through a DatatypeRef to a Datatype declared elsewhere. Arguments the
 * assertions don't depend on are passed as "-", zeros or discards.
 */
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
            // The variant's first child is ProductName, and its first attribute is the textId that
            // IODDName must look up among the Text elements.
            var variant = (XmlElement)doc.GetElementsByTagName("DeviceVariant")[0];

            // As IODDConfigViewModel reads the product name of a chosen IODD file.
            Assert.Equal("Valve terminal", parser.IODDName(variant.ChildNodes[0].Attributes[0].Value, doc));
            // An id with no matching Text element comes back unchanged rather than as null or
            // empty.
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

        /// <summary>
        /// XmlDocument.LoadXml rejects an undeclared prefix, so documents using xsi:type declare
        /// the schema-instance namespace on their root.
        /// </summary>
        private const string Xsi = "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"";

        [Fact]
        public void GetParamValueForSubIndex_TakesTypeAndBitLengthFromTheReferencedDatatype()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<IODevice " + Xsi + "><Datatype id=\"T_U8\" xsi:type=\"UIntegerT\" bitLength=\"8\"/>" +
                "<Variable index=\"70\"><Datatype xsi:type=\"RecordT\"><RecordItem subindex=\"1\"><DatatypeRef datatypeId=\"T_U8\"/></RecordItem></Datatype></Variable></IODevice>");
            var variable = (XmlElement)doc.GetElementsByTagName("Variable")[0];

            // As IOLinkViewModel.LoadIODD reads each RecordItem of a record variable.
            new XMLParser().GetParamValueForSubIndex(out _, out _, out string dataType, "-", doc, variable, 0, 0, out string bitLength);

            // The RecordItem states no type itself; both values come from the top-level T_U8
            // Datatype that its DatatypeRef names.
            Assert.Equal(("UIntegerT", "8"), (dataType, bitLength));
        }

        [Fact]
        public void GetParsedPDDataWithRef_ReadsTheMatchingCollectionEntry()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<IODevice " + Xsi + "><DatatypeCollection><Datatype id=\"T_PD\" xsi:type=\"UIntegerT\" bitLength=\"16\"/></DatatypeCollection>" +
                "<ProcessData><ProcessDataIn><Datatype><DatatypeRef datatypeId=\"T_PD\"/></Datatype></ProcessDataIn></ProcessData></IODevice>");
            var processData = (XmlElement)doc.GetElementsByTagName("ProcessData")[0];
            string name = null, dataType = null, bitLength = null, bitOffset = null, dataTypeRef = null;

            // The ref arguments start null, so the assertion shows that GetParsedPDDataWithRef
            // filled them by resolving T_PD against the DatatypeCollection list passed in.
            new XMLParser().GetParsedPDDataWithRef(ref name, "-", ref dataType, ref bitLength, ref bitOffset, ref dataTypeRef, doc,
                doc.GetElementsByTagName("DatatypeCollection"), processData, 0, 0, 0);

            Assert.Equal(("UIntegerT", "16"), (dataType, bitLength));
        }
    }
}
