/*
 * Gives template XML its root element: documents must start with <Object>, and its children are
 * deserialized as T.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


[Serializable]  
[XmlRoot("Object")]  
public class MyList<T> : List<T>
{

}
