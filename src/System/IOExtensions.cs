namespace System
{
	using System.Xml.Serialization;
	using System.Xml;
	using System.IO;
	using System.Runtime.Serialization;
	public static class IOExtensions
	{
		/// <summary>
		/// Creates a new object from the string provided (typically created via object.ToXml)
		/// </summary>
		/// <param name="container"></param>
		/// <param name="xml"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static Object FromXml(this object container, string xml)
		{
			// The container's runtime type only picks the serializer. The container is not filled
			// in; a new object is returned.
			return xml.FromXml(container.GetType(), null);
		}

		[System.Diagnostics.DebuggerStepThrough]
		public static Object FromXml(this string Xml, Type ObjType, Type[] extraTypes)
		{
			XmlSerializer ser;
			// A null extraTypes array selects the single-type constructor. Otherwise the listed
			// types are also known to the serializer.
			if (extraTypes == null)
				ser = new XmlSerializer(ObjType);
			else
				ser = new XmlSerializer(ObjType, extraTypes);
			StringReader stringReader = new StringReader(Xml);
			XmlTextReader xmlReader = new XmlTextReader(stringReader);
			// DTDs are prohibited and no resolver is set, so the document cannot pull in
			// declarations or external entities. Input that carries a DTD throws when it is read.
			xmlReader.DtdProcessing = DtdProcessing.Prohibit;
			xmlReader.XmlResolver = null;
			object obj = ser.Deserialize(xmlReader);
			xmlReader.Close();
			stringReader.Close();
			return obj;
		}

		/// <summary>
		/// Creates an xml string of the object using the classes serialization attributes 
		/// via DataContractSerializer
		/// </summary>
		/// <param name="Obj"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static string ToDataContractXml(this object Obj)
		{
			return Obj.ToDataContractXml(Obj.GetType(), null);
		}

		/// <summary>
		/// Creates an xml string of the object using the classes serialization attributes 
		/// via DataContractSerializer
		/// </summary>
		/// <param name="Obj"></param>
		/// <param name="ObjType"></param>
		/// <param name="extraTypes"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static string ToDataContractXml(this object Obj, Type ObjType, Type[] extraTypes)
		{
			DataContractSerializer ser;
			if (extraTypes == null)
				ser = new DataContractSerializer(ObjType);
			else
				ser = new DataContractSerializer(ObjType, extraTypes);
			MemoryStream memStream = new MemoryStream();
			// UTF8Encoding(false) writes no byte-order mark, so the returned string does not start
			// with a BOM character.
			XmlTextWriter xmlWriter = new XmlTextWriter(memStream, new System.Text.UTF8Encoding(false));
			xmlWriter.Namespaces = true;
			ser.WriteObject(xmlWriter, Obj);
			// Closing the writer flushes its buffer into the stream. ToArray still returns the
			// bytes after the MemoryStream is closed.
			xmlWriter.Close();
			memStream.Close();
			return System.Text.Encoding.UTF8.GetString(memStream.ToArray());
		}

		public static string FromFile(this string fileName)
		{
			string s = string.Empty;
			// File.OpenText reads the file as UTF-8 and throws if it does not exist.
			using (StreamReader reader = File.OpenText(fileName))
			{
				s = reader.ReadToEnd();
			}
			return s;
		}

		public static void ToFile(this string fileContents, string fileName)
		{
			// CreateText replaces any existing file of that name.
			using (StreamWriter writer = File.CreateText(fileName))
			{
				writer.Write(fileContents);
				writer.Flush();
				writer.Close();
			}
		}

		/// <summary>
		/// Create an xml string from this object that can be deserialized back into an object
		/// </summary>
		/// <param name="Obj"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static string ToXml(this object Obj)
		{
			return Obj.ToXml(Obj.GetType(), null);
		}

		/// <summary>
		/// Create an xml string from this object that can be deserialized back into an object
		/// </summary>
		/// <param name="Obj"></param>
		/// <param name="ObjType"></param>
		/// <param name="extraTypes"></param>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static string ToXml(this object Obj, Type ObjType, Type[] extraTypes)
		{
			XmlSerializer ser;
			if (extraTypes == null)
				ser = new XmlSerializer(ObjType);
			else
				ser = new XmlSerializer(ObjType, extraTypes);
			MemoryStream memStream = new MemoryStream();
			// As in ToDataContractXml, there is no BOM, and the writer is closed before the bytes
			// are read.
			XmlTextWriter xmlWriter = new XmlTextWriter(memStream, new System.Text.UTF8Encoding(false));
			xmlWriter.Namespaces = true;
			ser.Serialize(xmlWriter, Obj);
			xmlWriter.Close();
			memStream.Close();
			return System.Text.Encoding.UTF8.GetString(memStream.ToArray());
		}
	}
}
