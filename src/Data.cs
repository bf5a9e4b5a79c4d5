using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry of RunExeDemo: the executables that one download brings.
/// </summary>
[Serializable]
public class Data
{
    [NonReorderable]
    public List<RawData> _rawData;
}

[Serializable]
public class RawData
{
    public string exeName, downloadPath, companyName, msiName;
}
