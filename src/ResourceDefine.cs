/*
 * Folder prefixes under Resources for sounds, UI prefabs, images and tables.
 */
using UnityEngine;

public class ResourceDefine
{
    public const string Sounds = "Sounds/";
    public const string UIPath = "Prefabs/";
    public const string Image = "Image/";
    public const string TablePath = "Tables/";
}
