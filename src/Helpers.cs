/*
 * Reads xml_definitions/mavcmd.xml, relative to the current directory, into a dictionary that maps
 * each command element under the APM section to text read from its child elements. A missing file
 * shows a message box and yields an empty dictionary.
 */
using System.Collections.Generic;
using System.Xml;

namespace torsaFen
{
    static class Helpers
    {
        public static Dictionary<string, string> readCMDXML()
        {
            Dictionary<string, string> cmds = new Dictionary<string, string>();
            string path = "xml_definitions/mavcmd.xml";
            if (!System.IO.File.Exists(path))
            {
                System.Windows.Forms.MessageBox.Show("Missing mavcmd.xml file");
                return cmds;
            }
            using (XmlReader xmlreader = XmlReader.Create(path))
            {
                // The reader moves to the CMD root, then to the first APM element, and walks only
                // that element's subtree.
                xmlreader.Read();
                xmlreader.ReadStartElement("CMD");
                xmlreader.ReadToFollowing("APM");
                using (XmlReader xmlreader2 = xmlreader.ReadSubtree())
                {
                    xmlreader2.Read();
                    xmlreader2.MoveToElement();
                    xmlreader2.Read();
                    while (xmlreader2.Read())
                    {
                        xmlreader2.MoveToElement();
                        if (xmlreader2.IsStartElement())
                        {
                            string cmdname = xmlreader2.Name;
                            string cmdstr = "";
                            using (XmlReader xmlreader3 = xmlreader2.ReadSubtree())
                            {
                                xmlreader3.Read();
                                while (xmlreader3.Read())
                                {
                                    xmlreader3.MoveToElement();
                                    if (xmlreader3.IsStartElement())
                                    {

                                        // Each child element overwrites cmdstr, so the text of the
                                        // last child wins, and a command with no child elements
                                        // maps to an empty string.
                                        cmdstr = xmlreader3.ReadString();
                                    }
                                }
                            }
                            // Assigning through the indexer lets a repeated command name replace
                            // the earlier one instead of throwing.
                            cmds[cmdname] = cmdstr;
                        }
                    }
                }
            }
            return cmds;
        }
    }
}
