/*
 * Reads and builds a version record in JSON that holds an "OSS" object and a "History" array, each
 * entry with a "Version" value. returnVersion decodes the file through returnHashtable and
 * getJson. It returns the OSS version as a single item, or every History version in order.
 * writeJson and creat only return JSON text and leave writing to the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

//解析
public class VersionController {

    public VersionController()
    {
    }

	public static string getJson(string _jsonPath)
	{
		string jsonName = string.Empty;
		
		// A missing file yields an empty string rather than an exception.
		if(File.Exists(_jsonPath))
		{
			jsonName = File.ReadAllText(_jsonPath,System.Text.Encoding.UTF8);
		}

		return jsonName;
	}

    public static Hashtable returnHashtable(string _jsonText)
    {
        Hashtable mJson = new Hashtable();

        // The argument is treated as a file path; a missing file gives an empty table.
        if (File.Exists(_jsonText))
        {
            mJson = MHTool.jsonDecode(getJson(_jsonText)) as Hashtable;
        }

        return mJson;
    }

    public static List<int> returnVersion(string _jsonText,string _key)
    {
        List<int> mReturnList = new List<int>();

        if (File.Exists(_jsonText))
        {
            // Any key other than "OSS" or "History" returns an empty list. Each Version must parse
            // as an integer, or int.Parse throws.
            switch(_key)
            {
                case "OSS":
                    mReturnList.Add(int.Parse((returnHashtable(_jsonText)[_key]as Hashtable)["Version"].ToString()));
                break;
                case "History":
                    ArrayList mArrayList = returnHashtable(_jsonText)[_key] as ArrayList;
                    for(int i = 0;i < mArrayList.Count;i++)
                    {
                        mReturnList.Add(int.Parse((mArrayList[i] as Hashtable)["Version"].ToString()));
                    }
                break;
            }
        }

        return mReturnList;
    }

    public static string writeJson(string _jsonText,string _ossVersion,string _historyVersion)
    {
        // Expects an existing "OSS" object and "History" array, as creat produces. The OSS version
        // is overwritten and a new History entry is appended, so the history keeps growing.
        Newtonsoft.Json.Linq.JObject JResult = Newtonsoft.Json.Linq.JObject.Parse(_jsonText);

        Newtonsoft.Json.Linq.JObject myOSS = (Newtonsoft.Json.Linq.JObject)JResult["OSS"];
        myOSS["Version"] = _ossVersion;

        Newtonsoft.Json.Linq.JArray myHistory = (Newtonsoft.Json.Linq.JArray)JResult["History"];
        Newtonsoft.Json.Linq.JObject Version = new Newtonsoft.Json.Linq.JObject();
        Version.Add(new Newtonsoft.Json.Linq.JProperty("Version",_historyVersion));
        myHistory.Add(Version);

        return JResult.ToString();
    }

    public static string creat(string _tempVertion)
    {
        //创建Json文件
        Newtonsoft.Json.Linq.JObject JResult = new Newtonsoft.Json.Linq.JObject();

        //记录版本号
        Newtonsoft.Json.Linq.JArray myHistory = new Newtonsoft.Json.Linq.JArray();
        Newtonsoft.Json.Linq.JObject Version = new Newtonsoft.Json.Linq.JObject();
        // Both sections start with the same version, stored as a string value that returnVersion
        // later parses back to an int.
        Version.Add("Version", _tempVertion);
        myHistory.Add(Version);
        JResult.Add("History", myHistory);

        //记录版本号
        Newtonsoft.Json.Linq.JObject myOSS = new Newtonsoft.Json.Linq.JObject();
        myOSS.Add("Version", _tempVertion);
        JResult.Add("OSS", myOSS);

        return JResult.ToString();
    }
}
