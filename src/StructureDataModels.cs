/*
 * Serializable data holders for the catalog and the login. Subject categories each hold a list of
 * VR model entries, in two parallel shapes: one for the main UI and one for the library, whose
 * entries also carry a build name and an update flag.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public class UIData
{
    /// <summary>
    /// NonReorderable makes the Inspector draw the list without drag reordering.
    /// </summary>
    [NonReorderable]
    public List<CatagoryData> catagoryDatas;
}

[Serializable]
public class CatagoryData
{
    public string subjectID;
    public string subjectName;
    public int sequenceNo; 
    [NonReorderable]
    public List<vrModels> catagorySubDatas;
}

[Serializable]
public class vrModels
{
    public string uuid, name, description, overView,imageURL,url;
    public DateTime updatedOn;
    public string category, subCategory, level, folderName;

}
[Serializable]
public class LibUiData
{
    [NonReorderable]
    public List<LibUiCatagoryData> libUiCatagoryDatas;
}

[Serializable]
public class LibUiCatagoryData
{
    public string subjectID;
    public string subjectName;
    public int sequenceNo;
    [NonReorderable]
    public List<LibVrModels> libCatagorySubData;
}

[Serializable]
public class LibVrModels
{
    public string uuid, name, buildName, description, overView, imageURL, url;
    public DateTime updatedOn;
    public string category, subCategory, level, folderName;
    public bool isUpdateAvailable;

}

[Serializable]
public class LoginData
{
    /// <summary>
    /// Every field is a string, including the enrolled-course count and the flag-like values, so
    /// they are kept exactly as text.
    /// </summary>
    public string userID, firstname, lastname, clientCode, clientName, roleCode, token, numberOfCourseEnroll, userType, isProfileUpdated, mobile,isSocialLogin,provider;
}
