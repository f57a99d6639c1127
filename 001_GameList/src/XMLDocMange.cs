/*
 * Wraps one in-memory XmlDocument and the path it is saved to, giving callers load, query, edit
 * and create operations on it. A file is first loaded through OpenXml or the named-file
 * constructor, or built by CreateXMLFile, and that sets file_path. The edit methods then act on
 * the shared document. UpdateAtrib, InsertAttrib and CreateNode save to file_path straight away,
 * while UpdateNode, InsertNode and DeleteNote change only memory. Most methods swallow exceptions
 * and report failure as false, null or an empty result.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace GameList
{
    class XMLDocMange
    {
        /// <summary>
        /// Target of every save. It is set by the named-file constructor, CreateXMLFile and
        /// OpenXml; saving before any of these throws, and that error is caught as a failure.
        /// </summary>
        string file_path;//加载xml文件路径

        /// <summary>
        /// A null resolver stops the document from fetching external DTDs or entities during load.
        /// </summary>
        protected XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };//实例化一个xml 对象

        /// <summary>
        /// 加载xml文件构造函数
        /// </summary>
        /// <param name="xmlFileName"></param>
        public XMLDocMange(string xmlFileName)
        {

            // Builds the path as application base + name + .xml, e.g. config gives
            // <base>config.xml; a load error is only printed, leaving the document empty.
            try
            {
                file_path = GetXmlFilePathLocal(xmlFileName);
                xmlDoc.Load(file_path);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        public XMLDocMange()
        {
        }

        /// <summary>
        /// 创建XML文件
        /// </summary>
        /// <param name="xml_path">文件绝对路径</param>
        /// <param name="rootName">根节点名称</param>
        public void CreateXMLFile(string xml_path, string rootName)
        {
            // Expects an empty document: appending a second declaration or root to a loaded one
            // throws before the try and reaches the caller.
            file_path = xml_path;
            //创建XML标头
            XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "");
            xmlDoc.AppendChild(node);
            //创建根节点
            XmlNode root = xmlDoc.CreateElement(rootName);
            xmlDoc.AppendChild(root);

            //保存xml文件
            try
            {
                xmlDoc.Save(xml_path);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// 获取xml文件路径
        /// </summary>
        /// <param name="xmlFile"></param>
        /// <returns></returns>
        private string GetXmlFilePathLocal(string xmlFile)//定义根据文件名得到对应文件路径
        {

            return string.Format("{0}{1}.xml", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, xmlFile);
        }

        /// <summary>
        /// Walks the steps in order, each XPath relative to the node found by the previous step; a
        /// step that finds nothing, or an empty array, throws inside the try and yields null.
        /// </summary>
        public string GetDs(string[] xmlPathNode)
        {

            if (xmlDoc == null) return null;

            string sn = null;

            try
            {

                XmlNode root = xmlDoc.SelectSingleNode(xmlPathNode[0]);
                for (int i = 1; i < xmlPathNode.Length; i++)
                {
                    root = root.SelectSingleNode(xmlPathNode[i]);
                }

                sn = root.InnerXml;

            }
            catch
            {

            }

            return sn;
        }


        /// <summary>
        /// 根据xpath查询节点下InnerXML
        /// </summary>
        /// <param name="xmlPathNode"></param>
        /// <returns></returns>
        public string OpenXml(string xmlfile, string xmlPathNode)
        {
            if (xmlDoc == null) return null;
            // The path is stored before loading, so it is kept even if the load fails.
            file_path = xmlfile;//存储该文件，便于内部操作

            string sn = null;
            try
            {
                xmlDoc.Load(xmlfile);
                XmlNode root = xmlDoc.SelectSingleNode(xmlPathNode);

                // The return value is the selected node's inner XML, or null when the load fails
                // or the XPath matches nothing.
                sn = root.InnerXml;

            }
            catch (Exception)
            {
            }

            return sn;
        }

        /// <summary>
        /// 修改节点值
        /// </summary>
        /// <param name="xmlPathNode"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool UpdateNode(string xmlPathNode, string context)
        {
            try
            {
                // A non-matching XPath throws NullReferenceException, which becomes false; nothing
                // is saved.
                xmlDoc.SelectSingleNode(xmlPathNode).InnerText = context;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 修改节点属性
        /// </summary>
        public bool UpdateAtrib(string xmlPathNode, string attrib, string attribContent)
        {
            XmlElement xe;
            try
            {
                // The tag name is matched anywhere in the document, and only the first match is
                // changed. A missing element or a missing attribute throws inside the try and
                // returns false, so no new attribute is created here.
                xe = (XmlElement)xmlDoc.GetElementsByTagName(xmlPathNode)[0];
                xe.Attributes[attrib].Value = attribContent;

                xmlDoc.Save(file_path);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 增加属性和属性值
        /// </summary>
        /// <param name="mainNode"></param>
        /// <param name="attrib"></param>
        /// <param name="attribContxt"></param>
        /// <returns></returns>
        public bool InsertAttrib(string mainNode, string attrib, string attribContxt)
        {
            XmlElement xe;
            try
            {
                // SetAttribute adds the attribute or overwrites an existing value on the first
                // element with this tag name.
                xe = (XmlElement)xmlDoc.GetElementsByTagName(mainNode)[0];
                xe.SetAttribute(attrib, attribContxt);

                xmlDoc.Save(file_path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// 插入节点
        /// </summary>
        public bool InsertNode(string mainNode, string childNode, string[] element, string[] context)
        {
            try
            {
                XmlNode node = xmlDoc.SelectSingleNode(mainNode);
                XmlElement xe = xmlDoc.CreateElement(childNode);
                // The new child is attached before its sub-elements are built. If context is
                // shorter than element, the index error returns false, but the partly filled child
                // stays in the document.
                node.AppendChild(xe);

                for (int i = 0; i < element.Length; i++)
                {
                    XmlElement xe2 = xmlDoc.CreateElement(element[i]);
                    xe2.InnerText = context[i];
                    xe.AppendChild(xe2);

                }
                return true;
            }

            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        public bool DeleteNote(string node)
        {
            try
            {
                // The XPath is evaluated twice; when it matches nothing, the null parent access
                // throws and yields false.
                xmlDoc.SelectSingleNode(node).ParentNode.RemoveChild(xmlDoc.SelectSingleNode(node));
                return true;
            }
            catch
            {
                return false;

            }
        }
        /// <summary>
        /// 创建XML文档
        /// </summary>
        /// <param name="xml_path">路径</param>
        /// <param name="username">登录名</param>
        /// <param name="pass">密码</param>
        public void CreateXmlFile(string xml_path, string username, string pass)
        {
            // Builds a User root and saves to xml_path without updating file_path, so later saves
            // still go to the earlier path.
            XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "");
            xmlDoc.AppendChild(node);
            XmlNode root = xmlDoc.CreateElement("User");
            xmlDoc.AppendChild(root);
            try
            {
                xmlDoc.Save(xml_path);
            }
            catch (Exception e)
            { Console.WriteLine(e.Message); }

        }
        /// <summary>
        /// 在指定节点下创建节点
        /// </summary>
        /// <param name="parentNode">父节点名</param>
        /// <param name="name">要创建的节点名</param>
        /// <param name="value"></param>
        public void CreateNode(string parentNode, string name, string value)
        {
            try
            {

                // When the parent is not found, the null append throws and is silently ignored, so
                // callers get no signal.
                XmlNode xn = FindParentNote(parentNode);
                XmlNode xe1 = xmlDoc.CreateNode(XmlNodeType.Element, name, null);

                xe1.InnerText = value;

                xn.AppendChild(xe1);

                xmlDoc.Save(file_path);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 查找父节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <returns></returns>
        public XmlNode FindParentNote(string parentNode)
        {
            try
            {

                // The indexer yields null when no element has this tag name, so callers must check
                // for null.
                return xmlDoc.GetElementsByTagName(parentNode)[0];
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// 读取指定节点的属性内容
        /// </summary>
        /// <param name="rootNote">根节点</param>
        /// <param name="attrib">要读取的属性</param>
        /// <returns></returns>
        public string ReadNoteAtti(string rootNote, string attrib)
        {
            // Returns an empty string when the element is absent; a missing attribute on a found
            // element throws to the caller.
            XmlNode xn = FindParentNote(rootNote);
            if (xn != null)
                return xn.Attributes[attrib].Value;  //找到该节点的属性值
            else
                return "";
        }
        /// <summary>
        /// 读取指定节点的属性内容
        /// </summary>
        /// <param name="rootNote">根节点</param>
        /// <param name="childAtt1">节点属性1</param>
        /// <param name="childAtt2">节点属性2</param>
        public Dictionary<string, string> ReadAllNote(string rootNote,string childAtt1, string childAtt2)
        {
            Dictionary<string, string> sv = new Dictionary<string, string>();
            XmlNode xn = FindParentNote(rootNote);
            if (xn != null)
            {
                // Children are read in document order. Every child must be an element with
                // childAtt1, because comments or text nodes have null Attributes and throw. A
                // repeated key value throws ArgumentException.
                foreach (XmlNode item in xn.ChildNodes)
                {
                    XmlAttributeCollection a = item.Attributes;
                    if (a.GetNamedItem(childAtt2) != null)
                    {
                        sv.Add(a.GetNamedItem(childAtt1).Value, a.GetNamedItem(childAtt2).Value);
                    }  
                    else
                    {
                        // Keeps the key with a null value so callers can tell that the attribute
                        // was absent.
                        sv.Add(a.GetNamedItem(childAtt1).Value, null);
                    }                  
                }
            }
            return sv;
        }

        public List<string> ReadAllNote(string rootNote, string childAtt)
        {
            List<string> nameList = new List<string>();
            XmlNode xn = FindParentNote(rootNote);
            if (xn != null)
            {
                foreach (XmlNode item in xn.ChildNodes)
                {
                    XmlAttributeCollection a = item.Attributes;
                    // Each child adds one entry, and duplicates are kept. A child lacking the
                    // attribute throws NullReferenceException to the caller.
                    nameList.Add(a.GetNamedItem(childAtt).Value);
                }
            }
            return nameList;
        }
    }


}
