/*
 * Keeps a static registry of UI panels keyed by their type name, loads panel prefabs
 * asynchronously through ResourceManager, instantiates them under the UI camera and opens, hides
 * or destroys them. Init must run first: it adds this component, whose Awake sets mInstance for
 * starting load coroutines, and it fills the layer table. While a load is in flight the name sits
 * in loadingPanels, so repeat requests are dropped until OnPanelLoaded moves the panel into
 * panelMap. Calls aimed at a panel that is not showing are queued in mViewCalls and replayed when
 * OnPanelOpenFunc runs for that panel type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public sealed class UIManager : MonoBehaviour
{
    public delegate void OnCallView(PanelLogic pView, params object[] args);
    /// <summary>
    /// A queued panel call. Equals compares only the callbacks, so the Contains check in
    /// CallPanelFunc treats entries with the same delegate as duplicates whatever their funcName or
    /// args; when either callback is null the entries are never equal, so calls that carry only a
    /// funcName are always queued.
    /// </summary>
    private class CallViewStruct
    {
        public string m_funcName;
        public OnCallView m_callBack;
        public object[] m_args;
        public override bool Equals(object obj)
        {
            CallViewStruct b = obj as CallViewStruct;
            if (b == null)
                return false;
            if (b.m_callBack == null)
                return false;
            return b.m_callBack == m_callBack;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public void Destroy()
        {
            m_funcName = string.Empty;
            m_callBack = null;
            m_args = null;
        }
    }
    /// <summary>
    /// Loaded panels keyed by the full type name from typeof(T).ToString(), which must also match
    /// the prefab name and resolve through Type.GetType.
    /// </summary>
    public static Dictionary<string, PanelLogic> panelMap = new Dictionary<string, PanelLogic>();

    /// <summary>
    /// True while a load is pending; a missing or false entry tells the load callback the request
    /// was cancelled, and the prefab is discarded.
    /// </summary>
    private static Dictionary<string, bool> loadingPanels = new Dictionary<string, bool>();

    public static Camera uiCamera = null;

    private static Dictionary<string, UILayer> panelLayers = new Dictionary<string, UILayer>();

    private static UIManager mInstance = null;

    public static List<PanelLogic> topPanels = new List<PanelLogic>();

    /// <summary>
    /// Calls waiting for a panel, keyed by panel name and replayed then removed by OnPanelOpenFunc.
    /// </summary>
    private static Dictionary<string, List<CallViewStruct>> mViewCalls = new Dictionary<string, List<CallViewStruct>>();

    private void Awake()
    {
        // The static load callback in BaseLoadPanel starts its coroutine on this instance, so it
        // must be set before any load completes.
        mInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        // Loops over a snapshot of the values, then empties both maps; pending load callbacks then
        // find no loading entry and drop their prefab.
        var tempPanels = panelMap.Values.ToList();
        for (int i = 0; i < tempPanels.Count; ++i)
        {
            var panel = tempPanels[i];
            if (panel != null)
            {
                panel.Close(true);
                Destroy(panel.gameObject);
            }
        }
        panelMap.Clear();
        loadingPanels.Clear();

        mInstance = null;
    }

    public static void Init()
    {
        // With no object tagged UICamera, no manager is added and uiCamera stays null, so
        // OnPanelLoaded logs a warning and skips every instantiation.
        GameObject go = GameObject.FindWithTag("UICamera");
        if (go != null)
        {
            go.transform.parent.gameObject.AddComponent<UIManager>();
            DontDestroyOnLoad(go.transform.parent);
            uiCamera = go.GetComponent<Camera>();
        }
        // Uses Dictionary.Add, so calling Init a second time throws on the first duplicate key.
        RegisterAllLayer();
    }

    #region 资源管理
    static void RegisterAllLayer()
    {
        panelLayers.Add(typeof(MainPanel).ToString(), UILayer.Bottom);
        panelLayers.Add(typeof(GamePanel).ToString(), UILayer.Normal);
        panelLayers.Add(typeof(SettlementPanel).ToString(), UILayer.Guide);
        panelLayers.Add(typeof(LevelPanel).ToString(), UILayer.temp);
        panelLayers.Add(typeof(SignInPanel).ToString(), UILayer.temp);
        panelLayers.Add(typeof(RankPanel).ToString(), UILayer.Top);
        panelLayers.Add(typeof(ShopPanel).ToString(), UILayer.temp);
        panelLayers.Add(typeof(NewCommerPanel).ToString(), UILayer.temp);
        panelLayers.Add(typeof(MaterialShopPanel).ToString(), UILayer.temp);
        panelLayers.Add(typeof(PhotographPanel).ToString(), UILayer.Photo);
        panelLayers.Add(typeof(DialogPanel).ToString(), UILayer.dialogpanel);
        panelLayers.Add(typeof(RedeemCodePanel).ToString(), UILayer.dialogpanel);
        panelLayers.Add(typeof(AwardPanel).ToString(), UILayer.dialogpanel);
        panelLayers.Add(typeof(MarkingPanel).ToString(), UILayer.System);
        panelLayers.Add(typeof(LoadingPanel).ToString(), UILayer.dialogpanel);
        panelLayers.Add(typeof(GuidePanel).ToString(), UILayer.temp);
        panelLayers.Add(typeof(FirstPackPanel).ToString(), UILayer.temp);
    }

    public static UILayer GetPanelLayer(string panelName)
    {
        if (panelLayers.ContainsKey(panelName))
        {
            return panelLayers[panelName];
        }
        return UILayer.None;
    }
    public static UILayer GetPanelLayer(PanelLogic panel)
    {
        if (panelLayers.ContainsKey(panel.panelName))
        {
            return panelLayers[panel.panelName];
        }
        return UILayer.None;
    }
    /// <summary>
    /// Enumerable.Last throws when panelMap is empty.
    /// </summary>
    public static UILayer GetPresentLayer()
    {
        return GetPanelLayer(panelMap.Values.Last());
    }
    /// <summary>
    /// A panel that is not found also yields 0, the same as the first entry: for [A, B], B gives 1
    /// and an absent C gives 0.
    /// </summary>
    public static int GetTopPanelIndex(PanelLogic panel)
    {
        int index = 0;
        for (int i = 0; i < topPanels.Count; i++)
        {
            if (topPanels[i] == panel)
            {
                index = i;
                break;
            }
        }
        return index;
    }
    public static void UpdateTopUILayer()
    {
        for (int i = 0; i < topPanels.Count; ++i)
        {
            if (topPanels[i] == null)
            {
                continue;
            }
            topPanels[i].UpdateUIFlag();
        }
    }
    public static void CreatePanel<T>(bool isShow = true, params object[] showParams) where T : PanelLogic
    {
        string panelName = typeof(T).ToString();
        CreatePanel(panelName, isShow, showParams);
    }
    /// <summary>
    /// A name already loading is ignored, its showParams dropped; a loaded panel is only reopened
    /// when isShow is set; otherwise the load starts.
    /// </summary>
    public static void CreatePanel(string panelName, bool isShow = true, params object[] showParams)
    {
        if (loadingPanels.ContainsKey(panelName))
        {
            return;
        }
        PanelLogic panel = null;
        if (panelMap.TryGetValue(panelName, out panel))
        {
            if (isShow)
            {
                panel.Open(showParams);
            }
        }
        else
        {
            BaseLoadPanel(panelName, isShow, showParams);
        }
    }
    public static void ShowPanel(PanelLogic panelScript, params object[] showParams)
    {
        if (panelScript != null && panelMap.ContainsValue(panelScript))
        {
            panelScript.Open(showParams);
        }
    }
    public static void HidePanel(PanelLogic panelScript)
    {
        // Acts only on a registered panel that is currently showing; a Top-layer panel leaves
        // topPanels and the rest refresh their flags before it closes.
        if (panelScript != null && panelMap.ContainsValue(panelScript) && panelScript.isShowing)
        {
            UILayer layer = GetPanelLayer(panelScript);
            if (layer == UILayer.Top)
            {
                // RemoveTopPanel
                topPanels.Remove(panelScript);
                UpdateTopUILayer();
            }
            panelScript.Close(true);
            // Panels flagged to be destroyed on hide are unregistered, so the next CreatePanel
            // loads the prefab again.
            if (panelScript.bDestoryOnHide)
            {
                panelMap.Remove(panelScript.panelName);
                Destroy(panelScript.gameObject);
            }
        }
    }
    private static void BaseLoadPanel(string panelName, bool isShow, object[] showParams = null)
    {
        // Set before the request so CreatePanel calls made during the load return at their first
        // check.
        loadingPanels[panelName] = true;
        string path = ResourceDefine.UIPath + panelName;
        ResourceManager.LoadRes(path, (args) =>
        {
            // On a null asset the loading entry stays in place, so later CreatePanel calls for
            // this name keep returning early.
            if (args[0] == null)
            {
                return;
            }
			GameObject panelObj = args [0] as GameObject;

			// The entry is false after HideUILoadingPanel or gone after ClearAllPanel or
			// OnDestroy; either way the result is dropped.
			if (!loadingPanels.TryGetValue (panelName, out bool loading) || !loading) {
				loadingPanels.Remove (panelName);
			} else {
				mInstance.StartCoroutine (mInstance.OnPanelLoaded (panelName, panelObj, isShow, showParams));
			}
        });
    }
    public static void HideUILoadingPanel(bool isUI = false)
    {
        bool bLoading = false;
        // Cancels a pending load named UILoadingPanel by setting its flag to false, so the load
        // callback discards the prefab when it arrives.
        if (loadingPanels.TryGetValue("UILoadingPanel", out bLoading))
        {
            if (bLoading)
            {
                loadingPanels["UILoadingPanel"] = false;
                panelMap.Remove("UILoadingPanel");
            }
        }
    }
    /// <summary>
    /// Contains no yield other than yield break, so StartCoroutine runs it to completion in the
    /// same call.
    /// </summary>
    public IEnumerator OnPanelLoaded(string panelName, GameObject panelObj, bool isShow, object[] showParams)
    {
        PanelLogic panelScript = null;
        GameObject panelInstance = null;
        if (panelObj != null && uiCamera != null)
        {
            panelInstance = Instantiate(panelObj);
            panelInstance.name = panelName;
            panelInstance.transform.AttachTo(uiCamera.transform, true);
        }
        else
        {
            Debug.LogWarningFormat("Error:: prefab " + panelName + "  transCam:" + (uiCamera != null ? uiCamera.name : "null"));
            loadingPanels.Remove(panelName);
        }
        if (panelInstance != null)
        {
            // Deactivated before the component is added, so Unity defers the new component's Awake
            // until the panel is activated.
            panelInstance.SetActive(false);
            // The component type comes from the panel name itself; if the added component is not a
            // PanelLogic the cast gives null and the instance is destroyed below.
            panelScript = panelInstance.AddComponent(Type.GetType(panelName)) as PanelLogic;
            // 实现动态设置ui camera
            Canvas canvas = panelInstance.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.worldCamera = uiCamera;
            }
            if (panelScript == null)
            {
                Debug.LogErrorFormat("panel: {0} is missing it's panellogic.", panelName);
                loadingPanels.Remove(panelName);
                Destroy(panelInstance);
                yield break;
            }
            // When the loading entry was cleared meanwhile, the instance is neither registered nor
            // opened and stays inactive.
            if (loadingPanels.ContainsKey(panelName))
            {
                loadingPanels.Remove(panelName);
                panelMap[panelName] = panelScript;

                // Init runs before Open so the panel knows its name when it is first shown.
                panelScript.Init(panelName);

                if (isShow)
                {
                    panelScript.Open(showParams);
                }
            }
        }
    }
    /// <summary>
    /// Unlike HidePanel, this neither calls Close nor updates topPanels.
    /// </summary>
    public static void DestroyPanel<T>() where T : PanelLogic
    {
        string panelName = typeof(T).ToString();
        if (panelMap.ContainsKey(panelName))
        {
            GameObject obj = panelMap[panelName].gameObject;
            if (obj != null)
            {
                panelMap.Remove(panelName);
                Destroy(obj);
            }
        }
    }

    public static bool HasPanel<T>() where T : PanelLogic
    {
        PanelLogic panel;
        // The null test also catches a Unity object already destroyed, unlike HasPanel(string),
        // which checks only the key.
        if (panelMap.TryGetValue(typeof(T).ToString(), out panel) && panel != null)
            return true;
        return false;

    }

    public static bool HasPanel(string panelName)
    {
        return panelMap.ContainsKey(panelName);
    }

    public static GameObject GetPanelGameObject<T>() where T : PanelLogic
    {
        T panel = GetPanelScript<T>();
        if (panel != null)
        {
            return panel.gameObject;
        }
        return null;
    }

    public static T GetPanelScript<T>() where T : PanelLogic
    {
        PanelLogic panel = null;
        if (panelMap.TryGetValue(typeof(T).ToString(), out panel))
        {
            // Yields null when the stored panel is not of type T.
            return panel as T;
        }
        return null;
    }

    public static PanelLogic GetPanelScript(string panelScriptName)
    {
        PanelLogic panel = null;
        if (panelMap.TryGetValue(panelScriptName, out panel))
        {
            return panel;
        }
        return null;
    }
    public static bool BPanelRunning<T>() where T : PanelLogic
    {
        GameObject obj = GetPanelGameObject<T>();
        return obj != null;
    }

    public static Camera GetCurrentCamera()
    {
        return uiCamera;
    }

    /// <summary>
    /// Looks up queued calls by the panel's runtime type name and removes the whole queue after one
    /// replay.
    /// </summary>
    public static void OnPanelOpenFunc(PanelLogic panel)
    {
        if (panel == null)
            return;

        Type panelType = panel.GetType();

        List<CallViewStruct> viewCalls = null;

        string strPanelName = panelType.ToString();
        if (mViewCalls.TryGetValue(strPanelName, out viewCalls))
        {
            if (viewCalls != null)
            {
                for (int i = 0; i < viewCalls.Count; ++i)
                {
                    var viewCall = viewCalls[i];

                    if (!string.IsNullOrEmpty(viewCall.m_funcName))
                    {
                        // SendMessage passes the args array as a single parameter, so the
                        // receiving method takes one object[] argument.
                        panel.SendMessage(viewCall.m_funcName, viewCall.m_args);
                    }

                    // Callbacks whose target AsyncTrigger reports as invalid are skipped but still
                    // removed with the queue.
                    if (viewCall != null && viewCall.m_callBack != null && AsyncTrigger.IsTargetValid(viewCall.m_callBack.Target))
                    {
                        viewCall.m_callBack(panel, viewCall.m_args);
                    }
                }
            }
            mViewCalls.Remove(strPanelName);
        }
    }

    public static void CallPanelFunc<T>(string funcName, OnCallView callback, params object[] args) where T : PanelLogic
    {
        CallPanelFunc<T>(typeof(T).ToString(), funcName, callback, args);
    }

    public static void CallPanelFunc<T>(OnCallView callback, params object[] args) where T : PanelLogic
    {
        CallPanelFunc<T>(typeof(T).ToString(), null, callback, args);
    }

    /// <summary>
    /// Runs at once when the panel exists and IsShow is true; otherwise it queues under panelName,
    /// which is replayed only if it equals the panel's type name, as the two shorter overloads
    /// ensure.
    /// </summary>
    public static void CallPanelFunc<T>(string panelName, string funcName, OnCallView callback, params object[] args) where T : PanelLogic
    {
        T panelScript = GetPanelScript(panelName) as T;
        if (panelScript != null && panelScript.IsShow())
        {
            if (!string.IsNullOrEmpty(funcName))
            {
                panelScript.SendMessage(funcName, args);
            }
            if (callback != null)
            {
                callback(panelScript, args);
            }
        }
        else
        {
            CallViewStruct call = new CallViewStruct();
            call.m_funcName = funcName;
            call.m_callBack = callback;
            call.m_args = args;

            if (mViewCalls.ContainsKey(panelName))
            {
                if (!mViewCalls[panelName].Contains(call))
                {
                    mViewCalls[panelName].Add(call);
                }
            }
            else
            {
                List<CallViewStruct> call_view = new List<CallViewStruct>();
                call_view.Add(call);
                mViewCalls.Add(panelName, call_view);
            }
        }
    }
    /// <summary>
    /// Closes and destroys every panel and empties loadingPanels, which also cancels in-flight
    /// loads; queued calls in mViewCalls are kept.
    /// </summary>
    public static void ClearAllPanel()
    {
        foreach (var panel in panelMap)
        {
            var temp = panel.Value;
            if (temp != null)
            {
                if (GetPanelLayer(temp) == UILayer.Top)
                {
                    topPanels.Remove(temp);
                }
                temp.Close(true);
                Destroy(temp.gameObject);
            }
        }
        topPanels.Clear();
        panelMap.Clear();
        loadingPanels.Clear();
    }
    #endregion
}
