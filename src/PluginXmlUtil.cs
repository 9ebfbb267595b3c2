/*
 * Wraps XmlSerializer to turn XML text or a stream into an object of a given type, and to turn an
 * object back into an XML string. A new serializer is built for the given type on each call.
 */
using System;
using System.IO;
using System.Xml.Serialization;

public class PluginXmlUtil
{


    public static object Deserialize(Type type, String xml)
    {
        // The reader is disposed when the method returns, including when Deserialize throws on
        // malformed XML.
        using (StringReader sr = new StringReader(xml))
        {
            XmlSerializer serializer = new XmlSerializer(type);
            return serializer.Deserialize(sr);
        }
    }

    public static object Deserialize(Type type, Stream stream)
    {
        XmlSerializer serializer = new XmlSerializer(type);
        return serializer.Deserialize(stream);
    }

    /// <summary>
    /// Writes the object into a memory stream, then rewinds the stream and reads it back as a
    /// string.
    /// </summary>
    public static String Serializer(Type type, object obj)
    {
        MemoryStream stream = new MemoryStream();
        XmlSerializer serializer = new XmlSerializer(type);
        try
        {
            //序列化对象  
            serializer.Serialize(stream, obj);
        }
        catch (InvalidOperationException)
        {
            // Rethrowing with throw keeps the original stack trace, so the error behaves as if
            // there were no catch.
            throw;
        }
        // Without rewinding, ReadToEnd would start at the end of the written data and return an
        // empty string.
        stream.Position = 0;
        StreamReader sr = new StreamReader(stream);
        string str = sr.ReadToEnd();

        sr.Dispose();
        stream.Dispose();

        return str;
    }

}
