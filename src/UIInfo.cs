using UnityEngine;

/// <summary>
/// UI信息
/// </summary>
public class UIInfo
{
     
    

}
