using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes named JSON text files under streamingAssetsPath.
/// </summary>
public class DataStorage : MonoBehaviour
{
    #region Variables
    public static DataStorage _dataStorage;
    #endregion
    #region UnityFunctions
    private void OnEnable()
    {
        // The first enabled instance keeps the static slot.
        if (_dataStorage == null)
        {
            _dataStorage = this;
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// To wirte jSON data in file
    /// </summary>
    /// <param name="fileName">File name with extention of the file in which the data to be written</param>
    /// <param name="dataToWrite">Data to be write</param>
    public void writeJsonData(string fileName, string dataToWrite)
    {
        var filePath = Path.Combine(Application.streamingAssetsPath, fileName);
        // Replaces any existing file with the same name.
        File.WriteAllText(filePath, dataToWrite);
    }
    /// <summary>
    /// To read jSON data in file
    /// </summary>
    /// <param name="fileName">File name with extention of the file from which the data is read</param>
    /// <returns></returns>
    public string readJsonData(string fileName)
    {
        var filePath = Path.Combine(Application.streamingAssetsPath, fileName);

        // A missing file returns an empty string, so callers treat an empty result as "no saved
        // data".
        if (File.Exists(filePath))
        {
            return File.ReadAllText(filePath);
        }
        return string.Empty;
    }
    /// <summary>
    /// To delete login and subscribed list files
    /// </summary>
    public void DeleteFileOfUserData()
    {

        // File.Delete does nothing if the file does not exist.
        File.Delete(Path.Combine(Application.streamingAssetsPath, PlayerPrefsKeys.loginDataFile));
        File.Delete(Path.Combine(Application.streamingAssetsPath, PlayerPrefsKeys.mySubscribedVRFile));
    }


    #endregion

}
