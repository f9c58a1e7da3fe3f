/*
 * Reads an XML file of network nodes and turns each node into a BmzZuordnung that links a UZNr
 * value to a subnet, node and client address, each held as a byte. ImportBmzZuordnungen loads the
 * file and passes it to ParseXmlDoc, which refills the shared list that GetBmzZuordnungen returns.
 * GetIntegerAttribute does the range-checked reading of every value. A failed load keeps the list
 * from the previous import and stores the reason in LastErrorMessage.
 */
using EspaProgWin.DataClasses;
using System;
using System.Collections.Generic;
using System.Xml;

namespace EspaProgWin.Protocol
{
    public class IntegralSeconetImporteur
    {
        #region Variablen
        private List<BmzZuordnung> m_bmzZuordnungen;
        #endregion

        public IntegralSeconetImporteur()
        {
            m_bmzZuordnungen = new List<BmzZuordnung>();
        }

        public string LastErrorMessage { get; set; }

        /// <summary>
        /// Returns the live list rather than a copy, so the next import clears and refills the list
        /// the caller holds.
        /// </summary>
        public List<BmzZuordnung> GetBmzZuordnungen()
        {
            return m_bmzZuordnungen;
        }

        public bool ImportBmzZuordnungen(string filename)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs or entities named in the file are not fetched
                // while loading.
                doc.XmlResolver = null;
                doc.Load(filename);
                return ParseXmlDoc(doc);
            }
            catch (XmlException x)
            {
                LastErrorMessage = x.Message;
            }
            catch (System.IO.IOException x)
            {
                LastErrorMessage = x.Message;
            }
            return false;
        }

        private bool ParseXmlDoc(XmlDocument doc)
        {
            m_bmzZuordnungen.Clear();
            // Each NODE below any CP element yields at most one entry, added only when all four
            // values parsed; a node missing any of them is skipped without an error.
            foreach (XmlNode nodeNode in doc.SelectNodes("//CP/NODE"))
            {
                bool success;
                bool isSubnetOk = false,
                     isNodeAdr1Ok = false,
                     isClientKeyOk = false,
                     isClientUzNrOk = false;
                byte bmz = 0,
                     subnet = 0,
                     node = 0,
                     client = 0;

                XmlNode nodeParameter = nodeNode.SelectSingleNode("NodeParameter");
                if (nodeParameter != null)
                {
                    isSubnetOk = GetIntegerAttribute(nodeParameter, "SubnetAdr1", out subnet);
                    isNodeAdr1Ok = GetIntegerAttribute(nodeParameter, "NodeADR1", out node);
                }

                foreach (XmlNode clientNode in nodeNode.SelectNodes("ClientParameter"))
                {
                    byte key;
                    success = GetIntegerAttribute(clientNode, "key", out key);
                    // Only a client with key 0 is used, so client always ends up 0; if several
                    // clients have that key, the last one's UZNr and flags win.
                    if (success && key == 0)
                    {
                        isClientKeyOk = GetIntegerAttribute(clientNode, "key", out client);
                        isClientUzNrOk = GetIntegerAttribute(clientNode, "UZNr", out bmz);
                    }
                }

                if (isClientUzNrOk && isSubnetOk && isNodeAdr1Ok && isClientKeyOk)
                {
                    m_bmzZuordnungen.Add(new BmzZuordnung() { Bmz = bmz, Subnet = subnet, Node = node, Client = client });
                }
            }
            return true;
        }

        private bool GetIntegerAttribute(XmlNode node, string name, out byte value)
        {
            XmlAttribute attr = node.Attributes[name];
            if (attr != null)
            {
                int intVal;
                if (Int32.TryParse(attr.Value, out intVal))
                {
                    // Values must fit in a byte: "17" gives 17 and true, while "300", "-1" or a
                    // missing attribute give 0 and false.
                    if (intVal >= 0 && intVal <= 255)
                    {
                        value = (byte)intVal;
                        return true;
                    }
                }
            }
            value = 0;
            return false;
        }
    }
}
