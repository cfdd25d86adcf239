/*
 * Pulls parameter and process data details out of a loaded IODD XmlDocument and resolves unit
 * codes to abbreviations. The parameter methods walk the children of an element the caller passes
 * in. They turn textId attributes into text through IODDName and datatypeId references into an
 * xsi:type by scanning data type nodes, and fall back to the caller's noValue marker when nothing
 * is found. Unit abbreviations are read from a separate XML file by GetUnitData, but GetUnitCode
 * reads the public unitData field, so that field has to be filled before lookups can succeed. Each
 * method catches exceptions, logs them through Log.Instance and returns what it had so far.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Fieldbus.LogUtility;
using NLog;

namespace Fieldbus.DAL
{
    /// <summary>
    /// Keeps no state apart from unitData, which maps a numeric unit code to its abbreviation;
    /// nothing in this class writes to that field, so it stays empty until outside code fills it.
    /// </summary>
    public class XMLParser
    {
        //dictionary for unit code
        public Dictionary<int, string> unitData = new Dictionary<int, string>();

        /// <summary>
        /// This function will parse the data in array for iodd index
        /// </summary>
        /// <param name="idName"></param>
        /// <param name="idDesc"></param>
        /// <param name="dataType"></param>
        /// <param name="subIndexAccess"></param>
        /// <param name="noValue"></param>
        /// <param name="xDoc"></param>
        /// <param name="nodeDataType"></param>
        /// <param name="variable"></param>
        /// <param name="bitLength"></param>
        public void GetParamValueForIndex(out string idName, out string idDesc, out string dataType, out string subIndexAccess, string noValue, XmlDocument xDoc, XmlNodeList nodeDataType, XmlElement variable, out string bitLength)
        {
            // The out values are set before the try, so every one of them is still assigned when
            // the catch runs; if variable has no children they come back as empty strings.
            idName = string.Empty;
            idDesc = string.Empty;
            dataType = string.Empty;
            subIndexAccess = string.Empty;
            bitLength = string.Empty;
            try
            {
                // Every child is visited and later children can overwrite earlier outputs, so the
                // last child that supplies a value wins. A child that is not Name or Description
                // only fills idName or idDesc with noValue while they are still empty, and a later
                // Name or Description replaces that. A Name or Description element without textId
                // throws; the catch logs it and ends the loop with the outputs set so far.
                for (int childIndex = 0; childIndex < variable.ChildNodes.Count; childIndex++)
                {
                    //name
                    if (variable.ChildNodes[childIndex].Name == "Name")
                    {
                        //name
                        idName = variable.ChildNodes[childIndex].Attributes["textId"].Value;
                        // IODDName returns the id unchanged when no text entry matches it, so
                        // idName can end up holding a raw textId.
                        idName = IODDName(idName, xDoc);
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(idName))
                        {
                            idName = noValue;
                        }
                    }

                    //datatype
                    if (variable.ChildNodes[childIndex].Name == "Datatype")
                    {
                        // Bit length is chosen in this order: the Datatype's own bitLength, else
                        // the bitLength of its first child when that child is a SimpleDatatype,
                        // else fixedLength converted to bits. If the first child is a
                        // SimpleDatatype without bitLength, fixedLength is not consulted and
                        // bitLength stays as it was.
                        if (variable.ChildNodes[childIndex].Attributes["bitLength"] != null)
                        {
                            // The attribute text is kept as is, not parsed, so any value passes
                            // through unchanged.
                            bitLength = variable.ChildNodes[childIndex].Attributes["bitLength"].Value;
                        }
                        else if (variable.ChildNodes[childIndex].ChildNodes.Count > 0 && variable.ChildNodes[childIndex].ChildNodes[0].Name == "SimpleDatatype")
                        {
                            if (variable.ChildNodes[childIndex].ChildNodes[0].Attributes["bitLength"] != null)
                            {
                                bitLength = variable.ChildNodes[childIndex].ChildNodes[0].Attributes["bitLength"].Value;
                            }
                        }
                        else if (variable.ChildNodes[childIndex].Attributes["fixedLength"] != null)
                        {
                            // fixedLength is taken as bytes, so it is multiplied by 8 and turned
                            // back into a string: fixedLength "4" gives "32". A non-numeric value
                            // makes Convert.ToInt32 throw, which the catch logs.
                            bitLength = Convert.ToInt32(variable.ChildNodes[childIndex].Attributes["fixedLength"].Value) * 8 + "";
                        }

                    }
                    //description
                    if (variable.ChildNodes[childIndex].Name == "Description")
                    {
                        idDesc = variable.ChildNodes[childIndex].Attributes["textId"].Value;
                        idDesc = IODDName(idDesc, xDoc);
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(idDesc))
                        {
                            idDesc = noValue;
                        }
                    }
                    //attributes
                    if (variable.ChildNodes[childIndex].Attributes != null)
                    {

                        // Any child element can set dataType. Its own xsi:type is used as written;
                        // otherwise a datatypeId is swapped for the xsi:type of the node in
                        // nodeDataType with that id. Child elements that have neither attribute
                        // leave dataType as it was.
                        if (variable.ChildNodes[childIndex].Attributes["xsi:type"] != null)
                        {
                            dataType = variable.ChildNodes[childIndex].Attributes["xsi:type"].Value;

                        }
                        else if (variable.ChildNodes[childIndex].Attributes["datatypeId"] != null)
                        {
                            dataType = variable.ChildNodes[childIndex].Attributes["datatypeId"].Value;
                            // dataType itself is the search key and is overwritten on a match, so
                            // later nodes are compared with the xsi:type just found, not the
                            // original id. For example, datatypeId "T_X" and a node with id "T_X"
                            // and xsi:type "A" give "A". If no node matches, dataType keeps the
                            // raw datatypeId. A matching node without xsi:type gives an empty
                            // string, because GetAttribute returns an empty string for a missing
                            // attribute.
                            foreach (XmlElement xNode in nodeDataType)
                            {
                                if (xNode.GetAttribute("id") == dataType)
                                {
                                    dataType = xNode.GetAttribute("xsi:type");
                                }
                            }
                        }
                        // subindexAccessSupported is copied as written. A child element without it
                        // keeps an earlier "false" (compared ignoring case); any other current
                        // value, empty included, is replaced by noValue.
                        if (variable.ChildNodes[childIndex].Attributes["subindexAccessSupported"] != null)
                        {
                            subIndexAccess = variable.ChildNodes[childIndex].Attributes["subindexAccessSupported"].Value;
                        }
                        else
                        {
                            if (subIndexAccess.ToLower() != "false")
                            {
                                subIndexAccess = noValue;
                            }
                        }
                    }
                    else
                    {
                        // Attributes is null for nodes that are not elements, such as text or
                        // comments. Such a node fills an empty dataType with noValue and sets
                        // subIndexAccess to noValue even over a "false" found earlier.
                        if (String.IsNullOrEmpty(dataType))
                        {
                            dataType = noValue;
                        }
                        subIndexAccess = noValue;
                    }

                }
            }
            catch (Exception e)
            {
                // Logging is the only handling: the caller gets no error signal and sees just the
                // outputs assigned up to the failure.
                Log.Instance.Log(LogLevel.Error, e, e.Message);
            }
        }

        /// <summary>
        /// This function will parse the data in array for iodd subindex
        /// </summary>
        /// <param name="idName"></param>
        /// <param name="idDesc"></param>
        /// <param name="dataType"></param>
        /// <param name="noValue"></param>
        /// <param name="xDoc"></param>
        /// <param name="variable"></param>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <param name="bitLength"></param>
        public void GetParamValueForSubIndex(out string idName, out string idDesc, out string dataType, string noValue, XmlDocument xDoc, XmlElement variable, int index, int subIndex, out string bitLength)
        {
            idName = string.Empty;
            idDesc = string.Empty;
            dataType = string.Empty;
            bitLength = string.Empty;
            try
            {
                // Works on variable.ChildNodes[index].ChildNodes[subIndex]. Either index out of
                // range raises an exception, which is logged, and the outputs stay empty.
                for (int childIndex = 0; childIndex < variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes.Count; childIndex++)
                {
                    //name
                    if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Name == "Name")
                    {
                        // Here textId is checked first, so a Name without it leaves idName
                        // unchanged instead of throwing.
                        if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["textId"] != null)
                        {
                            idName = variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["textId"].Value;
                            idName = IODDName(idName, xDoc);
                        }
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(idName))
                        {
                            idName = noValue;
                        }
                    }
                    // A SimpleDatatype child gives bitLength directly; its xsi:type, if it has
                    // one, reaches dataType through the attribute check further down.
                    if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Name == "SimpleDatatype")
                    {
                        if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["bitLength"] != null)
                        {
                            bitLength = variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["bitLength"].Value;
                        }
                    }
                    //datatype
                    XmlNodeList nodeDataTypeCollection = xDoc.GetElementsByTagName("DataType");
                    // Data type nodes are searched under the tag "DataType" first and under
                    // "Datatype" only when the first search finds nothing, so a document that uses
                    // both spellings is searched under "DataType" alone. The search is repeated
                    // for every child.
                    if (nodeDataTypeCollection.Count == 0)
                    {
                        nodeDataTypeCollection = xDoc.GetElementsByTagName("Datatype");
                    }

                    if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Name == "DatatypeRef")
                    {
                        if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["datatypeId"] != null)
                        {
                            string dataTypeIdValue = variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["datatypeId"].Value;
                            // The id is held in its own variable, so every node in the list is
                            // compared with the original id and the last matching node sets the
                            // outputs.
                            foreach (XmlElement xNode in nodeDataTypeCollection)
                            {
                                if (xNode.GetAttribute("id") == dataTypeIdValue)
                                {
                                    // The referenced type gives its bitLength and its xsi:type;
                                    // an xsi:type on the node itself still overrides it below.
                                    if (xNode.Attributes["bitLength"] != null)
                                    {
                                        bitLength = xNode.Attributes["bitLength"].Value;
                                    }
                                    if (xNode.Attributes["xsi:type"] != null)
                                    {
                                        dataType = xNode.Attributes["xsi:type"].Value;
                                        // A BooleanT type is taken as 1 bit, over any bitLength. The
                                        // compare ignores case.
                                        if (dataType.ToLower() == "booleant")
                                        {
                                            bitLength = "1";
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //description
                    if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Name == "Description")
                    {
                        // As with Name, a missing textId leaves idDesc unchanged.
                        if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["textId"] != null)
                        {
                            idDesc = variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["textId"].Value;
                            idDesc = IODDName(idDesc, xDoc);
                        }
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(idDesc))
                        {
                            idDesc = noValue;
                        }
                    }
                    // This check runs for every child, so the last child that supplies a type
                    // decides dataType, whether through its own xsi:type or through a DatatypeRef
                    // lookup.
                    if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes != null)
                    {
                        if (variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["xsi:type"] != null)
                        {
                            dataType = variable.ChildNodes[index].ChildNodes[subIndex].ChildNodes[childIndex].Attributes["xsi:type"].Value;
                        }

                    }
                    else
                    {
                        // Non-element children fill an empty dataType with noValue; bitLength gets
                        // no such fallback in this method and can come back empty.
                        if (String.IsNullOrEmpty(dataType))
                        {
                            dataType = noValue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Instance.Log(LogLevel.Error, e, e.Message);
            }
        }

        /// <summary>
        /// This function will parse the data in array for iodd subindex with ref
        /// </summary>
        /// <param name="idName"></param>
        /// <param name="idDesc"></param>
        /// <param name="dataType"></param>
        /// <param name="noValue"></param>
        /// <param name="xDoc"></param>
        /// <param name="nodeDataType"></param>
        /// <param name="report"></param>
        /// <param name="subIndex"></param>
        public void GetParamValueForSubIndexWithRef(out string idName, out string idDesc, out string dataType, string noValue, XmlDocument xDoc, XmlNodeList nodeDataType, XmlElement report, int subIndex)
        {
            // If the chosen report child has no children, all three outputs come back as empty
            // strings; a subIndex out of range throws, is logged, and leaves them empty too.
            idName = string.Empty;
            idDesc = string.Empty;
            dataType = string.Empty;
            try
            {
                // Reads only report.ChildNodes[subIndex]. Unlike the other methods, there is no
                // bitLength output here.
                for (int childIndex = 0; childIndex < report.ChildNodes[subIndex].ChildNodes.Count; childIndex++)
                {
                    //name
                    if (report.ChildNodes[subIndex].ChildNodes[childIndex].Name == "Name")
                    {
                        // A Name without textId is passed over and idName keeps its current value.
                        if (report.ChildNodes[subIndex].ChildNodes[childIndex].Attributes["textId"] != null)
                        {
                            idName = report.ChildNodes[subIndex].ChildNodes[childIndex].Attributes["textId"].Value;
                            idName = IODDName(idName, xDoc);
                        }
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(idName))
                        {
                            idName = noValue;
                        }
                    }

                    //description
                    if (report.ChildNodes[subIndex].ChildNodes[childIndex].Name == "Description")
                    {
                        //Attributes
                        if (report.ChildNodes[subIndex].ChildNodes[childIndex].Attributes["textId"] != null)
                        {
                            idDesc = report.ChildNodes[subIndex].ChildNodes[childIndex].Attributes["textId"].Value;
                            idDesc = IODDName(idDesc, xDoc);
                        }
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(idDesc))
                        {
                            idDesc = noValue;
                        }
                    }
                    //datatypeid
                    if (report.ChildNodes[subIndex].ChildNodes[childIndex].Attributes != null)
                    {
                        // Only datatypeId is read, never xsi:type. It is replaced by the xsi:type
                        // of a node in nodeDataType whose id matches, and stays as the raw id when
                        // none does. dataType is the search key and is overwritten on a match, so
                        // later nodes are compared with the new value.
                        if (report.ChildNodes[subIndex].ChildNodes[childIndex].Attributes["datatypeId"] != null)
                        {
                            dataType = report.ChildNodes[subIndex].ChildNodes[childIndex].Attributes["datatypeId"].Value;
                            foreach (XmlElement xNode in nodeDataType)
                            {
                                if (xNode.GetAttribute("id") == dataType)
                                {
                                    dataType = xNode.GetAttribute("xsi:type");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-element children such as text or comments fill an empty dataType
                        // with noValue.
                        if (String.IsNullOrEmpty(dataType))
                        {
                            dataType = noValue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Instance.Log(LogLevel.Error, e, e.Message);
            }
        }

        /// <summary>
        /// This function will look up the text for the given text id in the external text collection
        /// </summary>
        /// <param name="IDName"></param>
        /// <param name="xDoc"></param>

        public string IODDName(string IDName, XmlDocument xDoc)
        {
            // Searches every ExternalTextCollection element two levels down and replaces IDName
            // with the value attribute of the entry whose id equals it. With no match, or no
            // ExternalTextCollection at all, the id is returned unchanged.
            try
            {
                XmlNodeList nodeExternalTextCollection = xDoc.GetElementsByTagName("ExternalTextCollection");
                foreach (XmlElement xExtNode in nodeExternalTextCollection)
                {
                    for (int i = 0; i < xExtNode.ChildNodes.Count; i++)
                    {
                        for (int j = 0; j < xExtNode.ChildNodes[i].ChildNodes.Count; j++)
                        {
                            if (xExtNode.ChildNodes[i].ChildNodes[j].Attributes != null && xExtNode.ChildNodes[i].ChildNodes[j].Attributes["id"] != null)
                            {
                                // IDName is overwritten on a match, so the entries after it are
                                // compared with the found text, not the original id.
                                if (xExtNode.ChildNodes[i].ChildNodes[j].Attributes["id"].Value == IDName)
                                {
                                    // A matching entry without a value attribute throws; the catch
                                    // then returns IDName as it stood.
                                    IDName = xExtNode.ChildNodes[i].ChildNodes[j].Attributes["value"].Value;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Instance.Log(LogLevel.Error, e, e.Message);
            }
            return IDName;
        }

        /// <summary>
        /// This function will parse the unit code data
        /// </summary>
        /// <param name="variableId"></param>
        /// <param name="value"></param>
        /// <param name="noValue"></param>
        /// <param name="xDoc"></param>
        public string GetUnitCode(string variableId, ref string value, string noValue, XmlDocument xDoc)
        {
            // Searches every UserInterface element three levels down for nodes whose variableId
            // equals the one given. Each match updates value, so the last match decides.
            try
            {
                XmlNodeList nodeUserInterfaceCollection = xDoc.GetElementsByTagName("UserInterface");
                foreach (XmlElement xExtNode in nodeUserInterfaceCollection)
                {
                    for (int i = 0; i < xExtNode.ChildNodes.Count; i++)
                    {
                        for (int j = 0; j < xExtNode.ChildNodes[i].ChildNodes.Count; j++)
                        {
                            for (int k = 0; k < xExtNode.ChildNodes[i].ChildNodes[j].ChildNodes.Count; k++)
                            {
                                if (xExtNode.ChildNodes[i].ChildNodes[j].ChildNodes[k].Attributes != null && xExtNode.ChildNodes[i].ChildNodes[j].ChildNodes[k].Attributes["variableId"] != null)
                                {
                                    if (xExtNode.ChildNodes[i].ChildNodes[j].ChildNodes[k].Attributes["variableId"].Value == variableId)
                                    {
                                        XmlNode unitCodeAttribute = xExtNode.ChildNodes[i].ChildNodes[j].ChildNodes[k].Attributes["unitCode"];

                                        // A usable unitCode is turned into an abbreviation through
                                        // unitData, and a code missing from unitData leaves value
                                        // as the caller passed it. A missing or empty unitCode
                                        // sets value to noValue.
                                        if (unitCodeAttribute != null && !string.IsNullOrEmpty(unitCodeAttribute.Value))
                                        {
                                            // A non-numeric unitCode makes Convert.ToInt32 throw;
                                            // the catch logs it and value is returned as it stood.
                                            // For example, unitCode "12" with unitData holding key
                                            // 12 sets value to that entry's abbreviation.
                                            int code = System.Convert.ToInt32(xExtNode.ChildNodes[i].ChildNodes[j].ChildNodes[k].Attributes["unitCode"].Value);
                                            if (unitData.ContainsKey(code))
                                            {
                                                value = unitData[code];
                                            }
                                        }
                                        else
                                        {
                                            value = noValue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
            // The result is both returned and left in the ref argument, so the two hold the same
            // string.
            return value;
        }

        /// <summary>
        /// This function will read the data from xml and add to the dic for unit code
        /// </summary>
        /// <param name="path"></param>
        public Dictionary<int, string> GetUnitData(string path)
        {
            // Builds and returns a new dictionary without touching unitData, so the result has to
            // be stored there before GetUnitCode can use it.
            Dictionary<int, string> units = new Dictionary<int, string>();
            try
            {
                XmlDocument newXDoc = new XmlDocument();
                // With XmlResolver set to null, Load does not fetch external resources such as
                // DTDs or entities that the file references.
                newXDoc.XmlResolver = null;
                newXDoc.Load(path);
                // Every Unit element anywhere in the file is read, whatever its parent.
                XmlNodeList nodeUnitCodeCollection = newXDoc.GetElementsByTagName("Unit");
                foreach (XmlElement xunitNode in nodeUnitCodeCollection)
                {
                    // The test is true once, for the abbr attribute itself, so each Unit is
                    // added once; a Unit with no abbr is passed over.
                    for (int k = 0; k < xunitNode.Attributes.Count; k++)
                    {
                        if (xunitNode.Attributes[k].Name == "abbr")
                        {
                            string abbr = xunitNode.Attributes["abbr"].Value;
                            // code must be a decimal integer. A missing or non-numeric code, or a
                            // code already added, throws, and the catch leaves only the units
                            // added before it in the returned dictionary.
                            int code = int.Parse(xunitNode.Attributes["code"].Value);
                            units.Add(code, abbr);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
            return units;
        }

        /// <summary>
        /// This function will parse the PD Data with reference
        /// </summary>
        /// <param name="PDINName"></param>
        /// <param name="noValue"></param>
        /// <param name="dataType"></param>
        /// <param name="bitLength"></param>
        /// <param name="bitOffset"></param>
        /// <param name="dataTypeRef"></param>
        /// <param name="xDoc"></param>
        /// <param name="nodeDataTypeCollection"></param>
        /// <param name="report"></param>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="r"></param>
        public void GetParsedPDDataWithRef(ref string PDINName, string noValue, ref string dataType, ref string bitLength, ref string bitOffset, ref string dataTypeRef, XmlDocument xDoc, XmlNodeList nodeDataTypeCollection, XmlElement report, int p, int q, int r)
        {
            // Inspects a single node, report.ChildNodes[p].ChildNodes[q].ChildNodes[r]. The ref
            // outputs keep whatever the caller passed unless this node changes them, so values
            // from an earlier call survive a call on a node that does not supply them. Indexes out
            // of range throw, are logged, and leave the refs unchanged.
            try
            {
                //name
                if (report.ChildNodes[p].ChildNodes[q].ChildNodes[r].Name == "Name")
                {
                    //Attributes
                    if (report.ChildNodes[p].ChildNodes[q].ChildNodes[r].Attributes["textId"] != null)
                    {
                        PDINName = report.ChildNodes[p].ChildNodes[q].ChildNodes[r].Attributes["textId"].Value;
                        PDINName = IODDName(PDINName, xDoc);
                    }
                }
                else
                {
                    // Any node other than Name fills an empty PDINName with noValue; a Name node
                    // in a later call replaces it.
                    if (String.IsNullOrEmpty(PDINName))
                    {
                        PDINName = noValue;
                    }
                }
                //datatyperef
                if (report.ChildNodes[p].ChildNodes[q].ChildNodes[r].Name == "DatatypeRef")
                {
                    //Attributes
                    if (report.ChildNodes[p].ChildNodes[q].ChildNodes[r].Attributes != null)
                    {
                        // The datatypeId is stored in dataTypeRef even when no data type entry
                        // matches it.
                        if (report.ChildNodes[p].ChildNodes[q].ChildNodes[r].Attributes["datatypeId"] != null)
                        {
                            dataTypeRef = report.ChildNodes[p].ChildNodes[q].ChildNodes[r].Attributes["datatypeId"].Value;
                            // Each entry of every data type collection is compared by its id,
                            // and the matching entry gives bitLength and xsi:type.
                            foreach (XmlElement xNode in nodeDataTypeCollection)
                            {
                                for (int z = 0; z < xNode.ChildNodes.Count; z++)
                                {
                                    // An entry without attributes (a comment) or an id is passed over.
                                    if (xNode.ChildNodes[z].Attributes?["id"]?.Value == dataTypeRef)
                                    {
                                        // On a match, the entry's bitLength and xsi:type are
                                        // copied, and a missing attribute only fills an empty
                                        // output with noValue. dataTypeRef is not changed by a
                                        // match, so each further matching entry overwrites again
                                        // and the last one decides.
                                        if (xNode.ChildNodes[z].Attributes["bitLength"] != null)
                                        {
                                            bitLength = xNode.ChildNodes[z].Attributes["bitLength"].Value;
                                        }
                                        else
                                        {
                                            if (String.IsNullOrEmpty(bitLength))
                                            {
                                                bitLength = noValue;
                                            }
                                        }
                                        if (xNode.ChildNodes[z].Attributes["xsi:type"] != null)
                                        {

                                            dataType = xNode.ChildNodes[z].Attributes["xsi:type"].Value;
                                        }
                                        else
                                        {
                                            if (String.IsNullOrEmpty(dataType))
                                            {
                                                dataType = noValue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Instance.Log(LogLevel.Error, ex, ex.Message);
            }
        }

        /// <summary>
        /// This function will parse the PD Data without reference
        /// </summary>
        /// <param name="PDINName"></param>
        /// <param name="noValue"></param>
        /// <param name="dataType"></param>
        /// <param name="bitLength"></param>
        /// <param name="bitOffset"></param>
        /// <param name="xDoc"></param>
        /// <param name="report"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="k"></param>
        /// <param name="l"></param>
        /// <param name="m"></param>
        public void GetParsedPDDataWithoutRef(ref string PDINName, string noValue, ref string dataType, ref string bitLength, ref string bitOffset, XmlDocument xDoc, XmlElement report, int i, int j, int k, int l, int m)
        {
            // Inspects one node five levels under report, at indexes i, j, k, l and m, and reads
            // its name, xsi:type and bitLength from its own attributes, with no data type lookup.
            // An index out of range throws, is logged, and leaves the refs unchanged.
            try
            {
                //name
                if (report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Name == "Name")
                {
                    //Attributes
                    if (report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Attributes["textId"] != null)
                    {
                        PDINName = report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Attributes["textId"].Value;
                        PDINName = IODDName(PDINName, xDoc);
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(PDINName))
                    {
                        PDINName = noValue;
                    }
                }
                //Attributes
                if (report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Attributes != null)
                {
                    // An element without xsi:type leaves dataType as it was; only a non-element
                    // node, whose Attributes is null, fills an empty dataType with noValue.
                    if (report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Attributes["xsi:type"] != null)
                    {

                        dataType = report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Attributes["xsi:type"].Value;
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(dataType))
                    {
                        dataType = noValue;
                    }
                }
                //Attributes
                if (report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Attributes != null)
                {
                    // bitLength follows the same rule: it is copied when the attribute is present,
                    // an element without the attribute changes nothing, and a non-element node
                    // fills an empty bitLength with noValue.
                    if (report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Attributes["bitLength"] != null)
                    {
                        bitLength = report.ChildNodes[i].ChildNodes[j].ChildNodes[k].ChildNodes[l].ChildNodes[m].Attributes["bitLength"].Value;
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(bitLength))
                    {
                        bitLength = noValue;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Instance.Log(LogLevel.Error, e, e.Message);
            }
        }
    }
}
