/*
 * Static registry of loaded data tables, keyed by their runtime type. Init creates a loader
 * GameObject if there is none, queues ten table names and starts loading. When loading finishes,
 * OnCompleted destroys the loader's GameObject and then calls the caller's callback. After that,
 * GetTemplateData hands out each table by its exact type.
 */
using MiteTo.Dralatra.Templates;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 静态数据管理器。顾名思义。
/// </summary>
public class TemplateManager {

    public static Dictionary<Type, object> TemplateDataDic
    {
        get
        {
            return templateDataDic;
        }
    }
    
    private static Dictionary<Type, object> templateDataDic = new Dictionary<Type, object>();

    private static TemplateLoader loader = null;

    private static Action ed = null;

    private static Action completeCallback = null;
    /// <summary>
    /// A second call replaces the stored callback. Unity treats a destroyed component as null, so a
    /// call made after completion builds a fresh loader.
    /// </summary>
    public static void Init(Action callback) {
        completeCallback = callback;
        if (loader == null) {
            GameObject loaderGo = new GameObject("TemplateLoader");       
            loader = loaderGo.AddComponent<TemplateLoader>();
        }
        loader.AddData("StuffInfo");
        loader.AddData("ClothInfo");
        loader.AddData("LevelInfo");
        loader.AddData("GiftInfo");
        loader.AddData("SignInfo");
        loader.AddData("Guide");
        loader.AddData("GameScoreInfo");
        loader.AddData("ClothDeleteInfo1");
        loader.AddData("SuitInfo");
        loader.AddData("ShopInfo");
        loader.StartLoadResourceScriptObjects(OnCompleted);
    }

    static void OnCompleted() {
        if (loader != null) {
            GameObject.Destroy(loader.gameObject);
        }
        if (completeCallback != null) {
            completeCallback();
        }
    }

    /// <summary>
    /// Returns null for a type that hasn't loaded yet. The lookup uses the exact type, so asking
    /// for a base type does not find a derived table.
    /// </summary>
    public static T GetTemplateData<T>() where T : TemplateData
    {
        if (templateDataDic.ContainsKey(typeof(T)))
        {
            return (T)templateDataDic[typeof(T)];
        }

        return null;
    }
}
