/*
 * Loads a queued list of data tables in the background and reports when every one has been set up.
 * A coroutine requests each table through ResourceManager.LoadRes and yields a frame now and then.
 * Each load callback caches the loaded TemplateData, registers it in TemplateManager's type-keyed
 * dictionary, calls its Init and marks a slot in a status array shared by all callbacks. When
 * every slot is marked, the stored completion callback runs. Table names must be added before
 * StartLoadResourceScriptObjects, because the status array is sized when the coroutine starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

namespace MiteTo.Dralatra.Templates {
    /// <summary>
    /// 静态数据装载人。Don't be crazy.顾名思义。
    /// </summary>
    public class TemplateLoader : MonoBehaviour 
    {
        /// <summary>
        /// Static running total summed over all CCount calls; each call logs the new total with
        /// that table's own count.
        /// </summary>
        public static long totalCount = 0;
        private Action completeCallback = null;
        public List<string> tableNeedtoLoad = new List<string>();                        // 要加载的Table的名字
        public static void CCount(string name,long count) {
            totalCount += count;
            Debug.LogFormat("total count is {0}, {1} count is {2}", totalCount, name, count);
        }

        public void AddData(string tableName) {
            tableNeedtoLoad.Add(tableName);
        }

        /// <summary>
        /// The callback is stored before the coroutine starts, so it is already set when the last
        /// load reports in.
        /// </summary>
        public void StartLoadResourceScriptObjects(Action completeCallback)
        {
            this.completeCallback = completeCallback;
            this.StartCoroutine(this.LoadResourceScriptObjects());
        }

        public IEnumerator LoadResourceScriptObjects()
        {
            // Slots are filled by a shared counter in the order the callbacks arrive, not by
            // request index, so the marked count always equals the number of tables that reported
            // in, loaded or failed (a failure is logged).
            bool[] loadStatus = new bool[tableNeedtoLoad.Count];
            int index = 0;
            if (loadStatus.Length == 0)
            {
                OnStringFileLoaded(index, loadStatus);
            }
            for (int i = 0; i < tableNeedtoLoad.Count; i++)
            {
                string strPath = ResourceDefine.TablePath + tableNeedtoLoad[i];

                Action<object[]> loadCallback = new Action<object[]>(
                        (args) =>
                        {
                            try
                            {
                                TemplateData item = (TemplateData)args[0];
                                CacheObjects.PushForeverCache(item.name, item);
                                Type type = item.GetType();
                                // The first table loaded for a given runtime type wins; a later
                                // one of the same type is cached but not registered.
                                if (!TemplateManager.TemplateDataDic.ContainsKey(type))
                                {
                                    TemplateManager.TemplateDataDic.Add(type, item);
                                }

                                item.Init();
                            }
                            catch (Exception e)
                            {
                                Debug.LogErrorFormat("Init template error! path:{0}, exception is : \n {1} ", strPath, e.ToString());
                            }

                            loadStatus[index] = true;
                            index++;

                            OnStringFileLoaded(index, loadStatus);
                        }
                    );

                ResourceManager.LoadRes(strPath, loadCallback);

                // Yields after requests 0, 10, 20 and so on. With ten tables (i from 0 to 9),
                // there is only one pause, after the first request.
                if (i % 10 == 0)
                {
                    yield return null;
                }
            }
        }

        private void OnStringFileLoaded(int iTotal, bool[] loadStatus)
        {
            int loadedCount = 0;
            for (int i = 0; i < loadStatus.Length; i++)
            {
                if (loadStatus[i])
                {
                    loadedCount++;
                }
            }

            // Completion fires only when every slot is true, which happens on the last callback.
            if ( loadedCount == loadStatus.Length)
            {
                if (completeCallback != null)
                {
                    completeCallback();
                }
            }
        }
    }
}
