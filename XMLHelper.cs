/*
 * Reads and edits one XML file on disk through XPath. The constructor stores the path in one
 * field, and every public method loads the whole file into a fresh XmlDataDocument and works on
 * that copy. GetXpathData only reads. The other methods follow the same sequence: load, change the
 * document, truncate the file, then save the whole document back. No document state is kept
 * between calls, so each call sees the file as it was last saved.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Data;

namespace Monitor
{
	/// <summary>
	/// 该类使用XMLDataDocument来访问,读取,增加,修改和删除XML文档数据.
	/// </summary>
	public class XMLHelper
	{
		/// <summary>
		/// Path of the XML file, set through the XMLFilePath property and read again by every
		/// method, so changing it redirects later calls.
		/// </summary>
		private string xmlFilePath;

		//构造函数，保存XML数据文档的路径
		public XMLHelper(string XMLFilePath)
		{
			this.XMLFilePath = XMLFilePath;
		}

		public string XMLFilePath
		{
			set { xmlFilePath = value; }
			get { return xmlFilePath; }
		}

		//通过Xpath读取XML数据文档，由参数输入Xpath
		public Hashtable GetXpathData(string xpath)
		{
			// Only an empty string is rejected here; any other path goes straight to the reader.
			if (xmlFilePath == "") 
				throw new MissingFieldException("XML filename not specified!");

			XmlDataDocument doc = new XmlDataDocument();
			XmlTextReader reader = new XmlTextReader(xmlFilePath);
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			reader.XmlResolver = null;
			try
			{
				doc.Load(reader);
			}
			finally
			{
				reader.Close();
			}

			XPathNavigator nav = doc.CreateNavigator();
			XPathNodeIterator items = nav.Select(xpath);
			
			Hashtable returnValue = new Hashtable();

			int i = 0;
			while(items.MoveNext())
			{
				// Keys run 0, 1, 2 in document order, and each value is the node's string value,
				// which for an element is all of its descendant text joined. When nothing matches,
				// the table is empty.
				returnValue.Add(i ++, items.Current.Value);
			}
			
			return returnValue;
		}

		//设置指定Node节点的值,指定设置的Node.如XmlTest.Xml文件内的/xmlTest/Add配置节点保存添加条目的信息
		public bool SetXMLData(string node, string xmlValue)
		{
			if (xmlFilePath == "") 
				throw new MissingFieldException("XML filename not specified!");
			
			XmlDataDocument doc = new XmlDataDocument();
			doc.XmlResolver = null;
			// OpenOrCreate creates an empty file when the path does not exist. The stream is
			// opened for writing as well, and FileShare.Read keeps other writers out until it is
			// closed.
			FileStream xmlFile = new FileStream(xmlFilePath, FileMode.OpenOrCreate,
				FileAccess.ReadWrite, FileShare.Read);
			try
			{
				doc.Load(xmlFile);
			}
			finally
			{
				// The stream must be closed before the file is reopened below with
				// FileMode.Create, because this handle denies other write access.
				xmlFile.Close();
			}
    
			XmlNode element = doc.SelectSingleNode(node); 
			if (element == null) return false; //节点没有找到
			// Setting InnerText replaces every child of the first matching node with a single text
			// node.
			element.InnerText = xmlValue;
			

			// FileMode.Create truncates the file, so the whole document is written out afresh.
			xmlFile = new FileStream(xmlFilePath, FileMode.Create,
				FileAccess.ReadWrite, FileShare.Read);
			doc.Save(xmlFile);
			xmlFile.Close();
			doc = null;

			return true;
		}

		//添加XML数据源的Node和Node的Value
		//AddXMLData(/appSettings/add, value)
		public bool AddXMLData(string xpath, string xmlValue)
		{
			if (xmlFilePath == "") 
				throw new MissingFieldException("XML filename not specified!");
			
			XmlDataDocument doc = new XmlDataDocument();
			doc.XmlResolver = null;
			FileStream xmlFile = new FileStream(xmlFilePath, FileMode.OpenOrCreate,
				FileAccess.ReadWrite, FileShare.Read);
			try
			{
				doc.Load(xmlFile);
			}
			finally
			{
				xmlFile.Close();
			}
			
			//取得添加节点的数据
			string addNodeName = xpath.Substring(xpath.LastIndexOf('/') + 1);
			//创建XML文档中数据源节点
			XmlNode node = doc.CreateNode(XmlNodeType.Element, addNodeName, "");
			node.InnerText = xmlValue;  //添加节点的值
			//创建Xpath路径，取得不包括添加部分的路径
			string subXpath = xpath.Substring(0, xpath.LastIndexOf('/'));
			XmlNode searchNode = doc.SelectSingleNode(subXpath);
			searchNode.AppendChild(node);
			
			xmlFile = new FileStream(xmlFilePath, FileMode.Create,
				FileAccess.ReadWrite, FileShare.Read);
			doc.Save(xmlFile);
			xmlFile.Close();
			doc = null;
			
			// True is returned whenever the save completes; a failure along the way surfaces as an
			// exception instead.
			return true;
		}

		//添加XML数据源的Node和Node的Value和节点的属性
		//AddXMLNodeAndAttributes(/appSettings/add,value,attributes)
		//attributes为属性名和属性值
		public bool AddXMLNodeAndAttributes(string xpath, string xmlValue, SortedList attributes)
		{
			if (xmlFilePath == "") 
				throw new MissingFieldException("XML filename not specified!");
			
			XmlDataDocument doc = new XmlDataDocument();
			doc.XmlResolver = null;
			FileStream xmlFile = new FileStream(xmlFilePath, FileMode.OpenOrCreate,
				FileAccess.ReadWrite, FileShare.Read);
			try
			{
				doc.Load(xmlFile);
			}
			finally
			{
				xmlFile.Close();
			}
			
			//取得添加节点的数据
			string addNodeName = xpath.Substring(xpath.LastIndexOf('/') + 1);
			//创建XML文档中数据源节点
			XmlNode node = doc.CreateNode(XmlNodeType.Element, addNodeName, "");
			node.InnerText = xmlValue;
			//创建Xpath路径，取得不包括添加部分的路径
			string subXpath = xpath.Substring(0, xpath.LastIndexOf('/'));
			XmlNode searchNode = doc.SelectSingleNode(subXpath);
			searchNode.AppendChild(node);

			//创建和添加属性结点和属性值
			for (int i = 0; i < attributes.Count; i ++) 
			{
				XmlNode attributeNode = doc.CreateNode(XmlNodeType.Attribute,
					(string)attributes.GetKey(i), "");
				// SortedList yields its keys in sorted order, and both keys and values are cast to
				// string. SetNamedItem replaces any attribute that already has the same name.
				attributeNode.Value = (string)attributes[attributes.GetKey(i)];
				node.Attributes.SetNamedItem(attributeNode);
			}

			xmlFile = new FileStream(xmlFilePath, FileMode.Create,
				FileAccess.ReadWrite, FileShare.Read);
			doc.Save(xmlFile);
			xmlFile.Close();			
			doc = null;

			return true;
		}

		//AddXMLAttribute(xpath, attribute, value)
		public bool AddXMLAttribute(string xpath, string attribute, string xmlValue)
		{
			if (xmlFilePath == "") 
				throw new MissingFieldException("XML filename not specified!");
			
			XmlDataDocument doc = new XmlDataDocument();
			doc.XmlResolver = null;
			FileStream xmlFile = new FileStream(xmlFilePath, FileMode.OpenOrCreate,
				FileAccess.ReadWrite, FileShare.Read);
			try
			{
				doc.Load(xmlFile);
			}
			finally
			{
				xmlFile.Close();
			}

			//创建和添加属性结点和属性值
			XmlNode attributeNode = doc.CreateNode(XmlNodeType.Attribute, attribute, "");
			attributeNode.Value = xmlValue;
			XmlNode searchNode = doc.SelectSingleNode(xpath);
			// Only the first matching node gets the attribute. An existing attribute with that
			// name is overwritten, so this call also serves to update a value.
			searchNode.Attributes.SetNamedItem(attributeNode);

			xmlFile = new FileStream(xmlFilePath, FileMode.Create,
				FileAccess.ReadWrite, FileShare.Read);
			doc.Save(xmlFile);
			xmlFile.Close();
			doc = null;

			return true;
		}
		
		//删除XML数据源中指定的Xpath的数据文档node. element
		public bool DeleteXMLNode(string xpath, string xmlValue)
		{
			if (xmlFilePath == "") 
				throw new MissingFieldException("XML filename not specified!");
			
			XmlDataDocument doc = new XmlDataDocument();
			doc.XmlResolver = null;
			FileStream xmlFile = new FileStream(xmlFilePath, FileMode.OpenOrCreate,
				FileAccess.ReadWrite, FileShare.Read);
			try
			{
				doc.Load(xmlFile);
			}
			finally
			{
				xmlFile.Close();
			}

			XmlNodeList nodes = doc.SelectNodes(xpath);
			// False is returned only when the path matches nothing. Otherwise the file is saved
			// and true is returned, even if no node's text matched.
			if (nodes.Count == 0) return false; //找不到节点

			for (int i = 0; i < nodes.Count; i ++) 
			{
				// Matches compare the trimmed text, as AddXMLData and SetXMLData store it.
				if (nodes[i].InnerText.Trim() == xmlValue.Trim()) 
				{
					// Every matching node whose trimmed text equals the trimmed value is removed
					// from its parent; for example, " on " matches "on".
					nodes[i].ParentNode.RemoveChild(nodes[i]);
				}
			}
				
			xmlFile = new FileStream(xmlFilePath, FileMode.Create,
				FileAccess.ReadWrite, FileShare.Read);
			doc.Save(xmlFile);
			xmlFile.Close();			
			doc = null;

			return true;
		}

		//删除指定Xpath中属性值匹配的节点
		public bool DeleteXMLNode(string xpath, string attribute, string attributeValue)
		{
			if (xmlFilePath == "") 
				throw new MissingFieldException("XML filename not specified!");

			XmlDataDocument doc = new XmlDataDocument();
			doc.XmlResolver = null;
			FileStream xmlFile = new FileStream(xmlFilePath, FileMode.OpenOrCreate,
				FileAccess.ReadWrite, FileShare.Read);
			try
			{
				doc.Load(xmlFile);
			}
			finally
			{
				xmlFile.Close();
			}

			XmlNodeList nodes = doc.SelectNodes(xpath);
			if (nodes.Count == 0) return false; //找不到节点

			for (int i = 0; i < nodes.Count; i ++) 
			{
				// Compares the trimmed attribute value with the trimmed argument. Every node that
				// matches is removed, and the file is rewritten even when none matched.
				if (nodes[i].Attributes[attribute].Value.Trim() == attributeValue.Trim()) 
				{
					nodes[i].ParentNode.RemoveChild(nodes[i]);
				}
			}
				
			xmlFile = new FileStream(xmlFilePath, FileMode.Create,
				FileAccess.ReadWrite, FileShare.Read);
			doc.Save(xmlFile);
			xmlFile.Close();			
			doc = null;

			return true;
		}
	}
}
