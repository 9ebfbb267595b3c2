/*
 * Base asset type for every data table. Each virtual member here does nothing or returns an empty
 * result, and TemplateDict supplies the real behavior.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 模板数据基类
/// </summary>
[Serializable]
public class TemplateData : ScriptableObject
{
    public virtual void Build(TextAsset text) { }
    public virtual void BuildString(string text) { }
    /// <summary>
    /// 构建txt的模板
    /// </summary>
    /// <param name="text"></param>
    public virtual void BuildIni(string text) { }
    public virtual void Init() { }
    public virtual void InitTemplates() { }
    /// <summary>
    /// Yields nothing here; TemplateDict overrides it to yield its rows.
    /// </summary>
    public virtual IEnumerable<object> GetData()
    {
        yield break;
    }

    /// <summary>
    /// Returns null in this base type.
    /// </summary>
    public virtual object[] GetAll()
    {
        return null;
    }

    /// <summary>
    /// A table with no override always reports itself as empty.
    /// </summary>
    public virtual bool isEmpty() { return true; }
}
