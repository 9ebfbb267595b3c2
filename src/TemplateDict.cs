/*
 * Generic table: Build or BuildString deserializes XML into the data array, or BuildIni fills it
 * from text lines. Init then indexes the rows in dataMap by each row's GetKey, and InitTemplates
 * runs every row's own Init. GetTemplate, HasTemplate, Visit, QueryAll and Query read dataMap, so
 * they find nothing until Init has run. GetAll and GetData return the raw data, including rows
 * that the map skipped as duplicate keys.
 */
using System;
using System.Collections.Generic;

public class TemplateDict<K, T> : TemplateData
{
    /// <summary>
    /// Rows in file order; this is a public field, so Unity stores it in the asset.
    /// </summary>
    public T[] data;
    /// <summary>
    /// Set to this by Init, Build and BuildString, so reads through it go to the same object.
    /// </summary>
    protected TemplateDict<K, T> InstanceDic;
    /// <summary>
    /// Unity does not serialize a Dictionary, so after an asset loads this map stays empty until
    /// Init refills it.
    /// </summary>
    private Dictionary<K, T> dataMap = new Dictionary<K, T>();

    public override void Init()
    {
        InstanceDic = this;
        // With no rows, nothing is indexed and OnFinished is not called.
        if (InstanceDic.data != null)
        {
            InitInternal();
        }
    }

    /// <summary>
    /// 构建xml的模板
    /// </summary>
    /// <param name="text"></param>
    public override void Build(UnityEngine.TextAsset text)
    {
        InstanceDic = this;
        // The XML needs an <Object> root whose children use T's XmlType name, for example
        // <Object><Item ID="1"/></Object>; guide steps use <Property> instead.
        MyList<T> list = PluginXmlUtil.Deserialize(typeof(MyList<T>), text.text) as MyList<T>;
        data = list.ToArray();
    }
    public override void BuildString(string text)
    {
        InstanceDic = this;
        MyList<T> list = PluginXmlUtil.Deserialize(typeof(MyList<T>), text) as MyList<T>;
        data = list.ToArray();
    }
    /// <summary>
    /// 构建txt的模板
    /// </summary>
    /// <param name="text"></param>
    public override void BuildIni(string text)
    {
        // T must have public string properties named Key and Value that can be set, as TxtTemplate
        // does.
        List<T> newMData = new List<T>();
        // One "=" anywhere in the text switches every line to key=value mode, and lines without
        // "=" are then dropped.
        if (text.Contains("="))
        {
            string[] lines = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                T tData = Activator.CreateInstance<T>();
                Type type = tData.GetType();
                // The limit of 2 splits only at the first "=": "a=b=c" gives Key "a" and Value
                // "b=c". Empty pieces are removed, so "a=" or "=b" leaves one piece and the line
                // is skipped.
                string[] keyValue = lines[i].Split(new string[] { "=" }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (keyValue.Length == 2)
                {
                    System.Reflection.PropertyInfo keyProperty = type.GetProperty("Key");//获取指定名称的属性
                    keyProperty.SetValue(tData, keyValue[0], null);//给对象的属性赋值
                    System.Reflection.PropertyInfo valueProperty = type.GetProperty("Value");//获取指定名称的属性
                    // Each "[n]" in the value becomes a newline: "title=Hi[n]there" gives the
                    // Value "Hi\nthere".
                    valueProperty.SetValue(tData, keyValue[1].Replace("[n]", "\n"), null);//给对象的属性赋值
                    newMData.Add(tData);
                }
            }
        }
        else
        {
            // This branch splits only on "\r\n", so text that uses bare "\n" line endings becomes
            // a single row. Each line is used as both Key and Value.
            string[] lines = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                T tData = Activator.CreateInstance<T>();
                Type type = tData.GetType();

                System.Reflection.PropertyInfo keyProperty = type.GetProperty("Key");//获取指定名称的属性
                keyProperty.SetValue(tData, lines[i], null);//给对象的属性赋值

                System.Reflection.PropertyInfo valueProperty = type.GetProperty("Value");//获取指定名称的属性
                valueProperty.SetValue(tData, lines[i], null);//给对象的属性赋值
                newMData.Add(tData);
            }
        }
        // This replaces data but does not rebuild dataMap, so Init must run again before lookups.
        data = newMData.ToArray();
    }

    public override IEnumerable<object> GetData()
    {
        if (InstanceDic.data == null)
            yield break;

        foreach (var key in InstanceDic.data)
        {
            yield return key;
        }
        yield break;
    }

    public override bool isEmpty()
    {
        // Looks at data, not dataMap, so this can be false before Init has run.
        return data == null || data.Length == 0;
    }

    /// <summary>
    /// Rebuilds the map from scratch and always returns true. The row counter is 1-based and counts
    /// skipped rows too, so the warning gives each row's position in data.
    /// </summary>
    protected bool InitInternal()
    {
        InstanceDic.dataMap.Clear();

        int lineNum = 0;
        foreach (var template in InstanceDic.data)
        {
            lineNum++;

            // T must implement ITemplate<K>, or this cast throws.
            K entry = ((ITemplate<K>)template).GetKey();
            // The first row with a key wins; later duplicates are logged and skipped, and
            // OnRowFinished is not called for them.
            if (InstanceDic.dataMap.ContainsKey(entry))
            {
                UnityEngine.Debug.LogWarning(string.Format("Dumplicated key {0} at {1} template, row {2}，<color=#FF00000>请相关策划注意！！！</color>", entry, typeof(T).Name, lineNum));
                continue;
            }
            InstanceDic.dataMap.Add(entry, template);

            OnRowFinished(template);
        }
        OnFinished();
        return true;
    }

    /// <summary>
    /// Runs each row's Init, duplicates included, and does not depend on dataMap. data must be
    /// non-null here, because it is iterated without a check.
    /// </summary>
    public override void InitTemplates()
    {
        foreach (var item in data)
        {
            ((ITemplate<K>)item).Init();
        }
    }

    /// <summary>
    /// A hook that runs after each row is added to the map; none of the tables here override it.
    /// </summary>
    protected virtual void OnRowFinished(T template)
    {
    }

    /// <summary>
    /// A hook that runs once after the whole map is built.
    /// </summary>
    protected virtual void OnFinished()
    {
    }

    /// <summary>
    /// Returns default(T), which is null for these row classes, when the key is missing. The
    /// warning is skipped only when the key's text is empty.
    /// </summary>
    public T GetTemplate(K entry)
    {
        T result = default(T);
        if (!InstanceDic.dataMap.TryGetValue(entry, out result) && !string.IsNullOrEmpty(entry.ToString()))
        {
            UnityEngine.Debug.LogWarning(string.Format("Can't find data with {0} at {1} template，<color=#FF00000>请相关策划注意！！！</color>", entry, typeof(T)));
        }
        return result;
    }
    
    /// <summary>
    /// Returns the data array itself, not a copy, so changes to its elements are seen by every
    /// caller.
    /// </summary>
    public T[] GetAll()
    {
        return data;
    }

    /// <summary>
    /// Checks the map without logging, so it can test keys before GetTemplate would warn.
    /// </summary>
    public bool HasTemplate(K entry)
    {
        return dataMap.ContainsKey(entry);
    }

    public void Visit(Action<T> func)
    {
        if (dataMap != null && func != null)
        {
            // Goes over map values, which leaves out skipped duplicates; Dictionary does not
            // promise any order.
            foreach (var template in dataMap.Values)
            {
                func(template);
            }
        }
    }

    /// <summary>
    /// Returns a new array with every match, or an empty array when func is null or nothing
    /// matches.
    /// </summary>
    public T[] QueryAll(Func<T, bool> func)
    {
        List<T> list = new List<T>();
        if (dataMap != null && func != null)
        {
            foreach (var template in dataMap.Values)
            {
                if (func(template))
                {
                    list.Add(template);
                }
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Returns the first match in map enumeration order, or default(T) when there is none.
    /// </summary>
    public T Query(Func<T, bool> func)
    {
        if (dataMap != null && func != null)
        {
            foreach (var template in InstanceDic.dataMap.Values)
            {
                if (func(template))
                {
                    return template;
                }
            }
        }
        return default(T);
    }
}
