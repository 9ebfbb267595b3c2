/*
 * Holds the player's save state and writes or reads it as one binary file through SaveLoad.
 * GetObjectData stores each field under a name, and the deserializing constructor reads the same
 * names back, so a field added to one must be added to the other. LoadData accepts only CSData in
 * the stream and turns a missing, empty or unreadable file into null, which callers must handle.
 */
using System.IO;
using UnityEngine;
using System;
using System.Runtime.Serialization;

[Serializable]
public class CSData : ISerializable
{
    public int  coin;                   // 钱币
    public int soundOpen;               // 音效
    public int maxLevel;                // 解锁的最大关卡
    public int exp;                     // 初始等级
    
    public string bagData;              // 背包数据
    public string wearingClothesMan;    // 男装的衣服
    public string wearingClothesFemale; // 女装的衣服
    public string allClothes;           // 拥有的所有服装
    public string unlockBox;            // 购买的箱子
    public string doingClothes;         // 正在制作的衣服
    public string downIDs;              // 所有下架的衣服
    public long lastSignTime;           // 上次签到的时间
    public long gameFirstTime;          // 第一次玩游戏的时间
    public int signDay;                 // 已签的天数
    public int newCommerGift;           // 新手礼包
    public bool noAD;                   // 是否去水印
    public int hasPurchase;             // 类型（防刷机）
    public int receiveDays;             // 总共的领取次数
    public string lastReceiveDay;            // 上次领取的日期（时间）
    
    public CSData()
    {
        noAD = false;
        coin = 0;
        hasPurchase = 0;
        receiveDays = 0;
        // Defaults for a fresh save; fields not set here keep their type defaults of 0, false or
        // null.
        lastReceiveDay = "09/19/1999";
    }

    /// <summary>
    /// BinaryFormatter calls this constructor. Each Get call throws if its name is absent from the
    /// stored data, so a file written without a field cannot be read back.
    /// </summary>
    public CSData(SerializationInfo info, StreamingContext context)
    {
        noAD = info.GetBoolean("noAD");
        exp = info.GetInt32("exp");
        coin = info.GetInt32("coin");
        signDay = info.GetInt32("signDay");
        lastSignTime = info.GetInt64("lastSignTime");

        hasPurchase = info.GetInt32("hasPurchase");
        receiveDays = info.GetInt32("receiveDays");
        lastReceiveDay = info.GetString("lastReceiveDay");
        
        soundOpen = info.GetInt32("soundOpen");
        bagData = info.GetString("bagData");
        maxLevel = info.GetInt32("maxLevel");
        wearingClothesMan = info.GetString("wearingClothesMan");
        wearingClothesFemale = info.GetString("wearingClothesFemale");
        allClothes = info.GetString("allClothes");
        unlockBox = info.GetString("unlockBox");
        doingClothes = info.GetString("doingClothes");
        downIDs = info.GetString("downIDs");
        newCommerGift = info.GetInt32("newCommerGift");
        gameFirstTime = info.GetInt64("gameFirstTime");

        // The first time a save is read on a device, PlayerPrefs has no CSFirst flag yet (a new game
        // sets it in Player.LoadData). The loaded maxLevel and unlockBox are then replaced with 1 and
        // "00000" and the flag is set, so later loads keep the stored values.
        if (PlayerPrefs.GetInt("CSFirst",0) == 0)
        {
            PlayerPrefs.SetInt("CSFirst", 1);
            maxLevel = 1;
            unlockBox = "00000";
        }
    }

    // 序列化操作
    public void Save()
    {
        SaveLoad.SaveData(this, typeof(CSData));
    }

    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("noAD", noAD);
        info.AddValue("exp", exp);
        info.AddValue("coin", coin);

        info.AddValue("hasPurchase", hasPurchase);
        info.AddValue("receiveDays", receiveDays);
        info.AddValue("lastReceiveDay", lastReceiveDay);

        info.AddValue("soundOpen", soundOpen);
        info.AddValue("bagData", bagData);
        info.AddValue("wearingClothesMan", wearingClothesMan);
        info.AddValue("wearingClothesFemale", wearingClothesFemale);
        info.AddValue("allClothes", allClothes);
        info.AddValue("maxLevel", maxLevel);
        info.AddValue("unlockBox", unlockBox);
        info.AddValue("doingClothes", doingClothes);
        info.AddValue("downIDs", downIDs);
        info.AddValue("lastSignTime", lastSignTime);
        info.AddValue("signDay", signDay);
        info.AddValue("newCommerGift", newCommerGift);
        info.AddValue("gameFirstTime", gameFirstTime);
    }
}

public class SaveLoad
{
    // 序列化
    public static void SaveData(object obj, Type iFileType)
    {
        string filePath = GetDocumentPath() + filename;
        // FileMode.Create truncates an existing file, so each save replaces the whole file. A
        // SerializationException is caught and ignored.
        FileStream fs = new FileStream(filePath, FileMode.Create);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        try
        {
            bf.Serialize(fs, obj);
        }
        catch (SerializationException)
        {
        }
        finally
        {
            fs.Close();
        }
    }

    static bool useXML = false;
    static string filename = "CSData.dat";

    // 反序列化
    public static object LoadData(Type iFileType)
    {
        string filePath = GetDocumentPath() + filename;
        System.IO.Stream stream = System.IO.Stream.Null;
        // A missing file is created empty and the formatter reads Stream.Null instead, which
        // throws at once; the catch logs it and the method returns null, as it does for a corrupt
        // file.
        if (!File.Exists(filePath))//如果所查找的文件不存在，则创建文件
        {
            File.Create(filePath).Close();
        }
        else
        {
            stream = File.Open(filePath, FileMode.Open, FileAccess.Read);
        }

        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        // The binder is consulted for type names in the stream. Only CSData's full name is bound;
        // any other name makes deserialization throw and LoadData return null.
        bf.Binder = new CSDataBinder();
        object objResult = null;
        try
        {
            objResult = bf.Deserialize(stream);
            Debug.Log("GH: Successed to serialize.");
        }
        catch (System.Exception ex)
        {
            Debug.Log("GH:Failed to deserialize. Reason: " + ex.Message);
        }
        finally
        {
            stream.Close();
        }
        return objResult;
    }

    // 只允许反序列化存档类型
    sealed class CSDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(CSData).FullName)
            {
                return typeof(CSData);
            }
            throw new SerializationException("Unexpected type: " + typeName);
        }
    }

    public static void DeleteData()
    {
        string filePath = GetDocumentPath() + filename;
        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    public static string GetDocumentPath()
    {
        string path = string.Empty;
        // Each branch's string is joined directly with filename, so it needs a trailing separator.
        // On Android the save lies in the persistent data folder.
        if (Application.platform == RuntimePlatform.Android)
        {
            return Application.persistentDataPath + "/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Drops the last five characters, then everything from the last '/', and appends
            // "/Documents/": "/a/b/Data" becomes "/a/b", then "/a/Documents/".
            path = Application.persistentDataPath.Substring(0, Application.persistentDataPath.Length - 5);
            return path.Substring(0, path.LastIndexOf('/')) + "/Documents/";
        }
        else if (Application.isEditor)
        {
            path = AssetDefine.AssetDataLoadPrefix;
        }
        // On platforms other than Android, iOS and the editor the path stays empty, so the file
        // name resolves against the process working directory.
        return path;
    }
}
