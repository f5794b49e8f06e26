/*
 * A ScriptableObject holding a DataDefAsset; enabling it makes it the static Instance, and reading
 * Instance before any has been enabled logs a warning and returns null.
 */
using System.Xml.Serialization;
using UnityEngine;
using Newtonsoft.Json;
using System;
 

public class DataAsset : ScriptableObject {
    private static DataAsset instance;

    [NonSerialized,JsonIgnore,XmlIgnore]
    public bool dataLoaded = false;

    public DataDefAsset def;

    public static DataAsset Instance {
        get {
            if (instance == null) {
                Debug.LogWarning("DataAsset instance not found?");
            }
            return instance;
        }
    }

    void OnEnable() {
        instance = this;
    }
}
