/*
 * Builds one UI row per _data entry and wires its buttons to download an installer into the user's
 * Downloads folder, run it through msiexec, and launch the installed program. Rows are found again
 * by child index under contentDataParent, so row j must be child j. Children 1, 2 and 3 of a row
 * are the download, install and run buttons. The run button starts disabled and is enabled only
 * after an install leaves the expected exe under Program Files. A finished download re-enables the
 * download and install buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

public class RunExeDemo : MonoBehaviour
{
   public Slider downloadProgressBar;
    public TMP_Text downloadProgressTxt;

    public  GameObject contentDataParent;

    public GameObject contentData;
   

    public List<string> fileUrl;


    /// <summary>
    /// NonReorderable shows this list in the inspector without drag handles; each entry becomes one
    /// row.
    /// </summary>
    [NonReorderable]
    public List<Data> _data;
  
    private void OnEnable()
    {
        

    }
    private void Start()
    {

        for (int j = 0; j < _data.Count; j++)
        {
            // The child lookups below by index j assume contentDataParent held no other children
            // before Start.
            GameObject g=  Instantiate(contentData, contentDataParent.transform);

            // Copies of the loop counters are captured by the lambdas, so each listener keeps its
            // own indexes instead of the final loop value.
            int dataIndex = j;
            for(int k =0; k<_data[j]._rawData.Count;k++)
            {

                contentDataParent.transform.GetChild(j).GetChild(0).GetChild(0).GetComponent<TMP_Text>().text = _data[j]._rawData[k].exeName;
                int rawDataIndex = k;

                UnityEngine.Debug.Log("III : "+j+"KKKK : "+rawDataIndex );
                // The row names its last item, and its buttons act on that item alone.
                g.transform.GetChild(1).GetComponent<Button>().onClick.RemoveAllListeners();
                g.transform.GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                g.transform.GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                g.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => OnClickDownloadExe(dataIndex, _data[dataIndex]._rawData[rawDataIndex].downloadPath));
                g.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => OnClickInstallExe(g,dataIndex,rawDataIndex));
                g.transform.GetChild(3).GetComponent<Button>().onClick.AddListener(() => OnClickRunExe(rawDataIndex, _data[dataIndex]._rawData[rawDataIndex].companyName, _data[dataIndex]._rawData[rawDataIndex].exeName));
            }
            // Run stays off until Install confirms that the exe exists.
            g.transform.GetChild(3).GetComponent<Button>().interactable = false;
        }

    }
    /// <summary>
    /// The saved name is the last segment of the URL, e.g. .../files/Setup.msi gives Setup.msi;
    /// dataIndex arrives here and is used as the row's child index.
    /// </summary>
    public void OnClickDownloadExe(int raw_Data_index, string url)
    {
            string fileName = Path.GetFileName(url);
            DownloadExe(raw_Data_index, url, fileName);
    }
    public void OnClickRunExe(int index, string companyName, string exeFileName)
    {
        string path = getPathOfExe(companyName, exeFileName);
        UnityEngine.Debug.Log("1. Exe Location : " + path);
         RunExe(index, path);
    }


    public void OnClickInstallExe(GameObject currentObject,int dataIndex, int rawDataIndex)
    {
        UnityEngine.Debug.Log("Data Index : "+ dataIndex + " RawDataIndex : "+ rawDataIndex );
        // Builds the Downloads folder from the system drive root, e.g. C:\WINDOWS\system32 gives
        // C:\ and so C:\Users\<name>\Downloads. DownloadExe builds the same path, so the installer
        // is looked for where it was saved.
        string path = new DirectoryInfo(Environment.SystemDirectory).Root.FullName + "Users\\" + Environment.UserName + "\\Downloads";
        Install(currentObject,dataIndex,rawDataIndex,path);
    }
   public void DownloadExe(int raw_Data_index, string url, string fileName)
    {
        string path = new DirectoryInfo(Environment.SystemDirectory).Root.FullName + "Users\\" + Environment.UserName + "\\Downloads";
        // An existing file skips the download entirely, so the buttons and progress bar are not
        // touched.
        if (!File.Exists(Path.Combine(path, fileName)))
        {
            StartCoroutine(DownloadFile(raw_Data_index, url, path, fileName));
        }
    }

    public void RunExe(int index,string path)
    {
        UnityEngine.Debug.Log("1. RunExe Path : " + path);
        Process process = new Process();
        // fileName is only logged, but fileUrl must still have an entry at index or this throws.
        string fileName = Path.GetFileName(fileUrl[index]);

        UnityEngine.Debug.Log("2.  RunExe Path : " + fileName);


        process.StartInfo.FileName= path;

        UnityEngine.Debug.Log("3.  RunExe Path : " +process.StartInfo.FileName);
        // Shell execute lets the OS open the path as a file would be opened; Dispose only frees
        // the Process object, and the started program keeps running.
        process.StartInfo.UseShellExecute = true;
        process.StartInfo.Arguments = "/select";
        process.Start();
        process.Dispose();
    }



   public void Install(GameObject currentObject, int dataIndex, int rawDataIndex, string path)
    {
        UnityEngine.Debug.Log("1. Installer Path : "+path);
        path = Path.Combine(path, _data[dataIndex]._rawData[rawDataIndex].msiName);

        UnityEngine.Debug.Log("2. Installer Path : " + path);
        Process p = new Process();

        ProcessStartInfo info = new ProcessStartInfo();
        // Quotes are stripped from the path and it is wrapped in quotes, so spaces stay in one
        // argument, e.g. /i "C:\Users\name\Downloads\Model.msi".
        info.Arguments = "/i \"" + path.Replace("\"", "") + "\"";
        info.FileName = "msiexec";
        p.StartInfo = info;
        // Without this, Exited never fires and the run button is never updated.
        p.EnableRaisingEvents = true;
        // Exited comes on a worker thread: the button is set on the main thread.
        SynchronizationContext mainThread = SynchronizationContext.Current;

        p.Exited += (object sender, EventArgs e) => mainThread.Post(state =>
        {

            // Success is judged only by whether the expected exe now exists, not by msiexec's exit
            // code, so a cancelled install leaves Run disabled.
            if (isFileInstalled(getPathOfExe(_data[dataIndex]._rawData[rawDataIndex].companyName, _data[dataIndex]._rawData[rawDataIndex].exeName)))
            {
                UnityEngine.Debug.Log("1. Installed Succesfully : ");
                currentObject.transform.GetChild(3).GetComponent<Button>().interactable = true;
                UnityEngine.Debug.Log("2. Installed Succesfully : ");
            }
            else
            {
                UnityEngine.Debug.Log("Not Installed Succesfully");
                currentObject.transform.GetChild(3).GetComponent<Button>().interactable = false;
            }
            p.Dispose();
        }, null);
       p.Start();

    }


   public bool isFileInstalled(string installPath)
    {
        UnityEngine.Debug.Log("File Installed Path : " + installPath);
        if (File.Exists(installPath))
        {
            return true;
        }
        return false;
    }

  public  string getPathOfExe(string companyName, string exeFileName)
    {
       string primaryDrive =  new DirectoryInfo(Environment.SystemDirectory).Root.FullName;
        UnityEngine.Debug.Log("Primary Drive : " + primaryDrive);
       string programFile = Path.Combine(primaryDrive, "Program Files");
       string programFileX86 = Path.Combine(primaryDrive, "Program Files (x86)");

          // The folder name is the exe name cut at its first dot: company Acme and Viewer.exe give
          // Acme\Viewer. A name with no dot makes IndexOf return -1, and Remove then throws.
          string subCompanyName = Path.Combine(companyName, exeFileName.Remove(exeFileName.IndexOf(".")));

          string path = Path.Combine(programFile, subCompanyName);
          string pathX86 = Path.Combine(programFileX86, subCompanyName);
        
            // Program Files wins if the folder exists; otherwise the x86 path is returned
            // unchecked, e.g. C:\Program Files (x86)\Acme\Viewer\Viewer.exe, and callers test it
            // with File.Exists.
            if (Directory.Exists(path)){
                return Path.Combine(path, exeFileName);
            }
            else{
                return Path.Combine(pathX86, exeFileName);
            }
    }



    public IEnumerator DownloadFile(int i, string url, string path, string fileName)
    {

        // Row i is child i of contentDataParent; child 2 here is the button that Start wires to
        // install.
        Button downloadBtn = contentDataParent.transform.GetChild(i).GetChild(1).GetComponent<Button>();

        Button runExeBtn = contentDataParent.transform.GetChild(i).GetChild(2).GetComponent<Button>();

        downloadBtn.interactable = false;

        UnityWebRequest downloadWebRequest = UnityWebRequest.Get(url);
        // The request is polled each frame below rather than yielded on, so progress can be shown
        // while it runs.
        downloadWebRequest.SendWebRequest();

        TMP_Text downloadProgressTxt = contentDataParent.transform.GetChild(i).GetChild(0).GetChild(2).GetComponent<TMP_Text>();

        Slider downloadProgressBar = contentDataParent.transform.GetChild(i).GetChild(0).GetChild(1).GetComponent<Slider>();
        while (!downloadWebRequest.isDone)
        {

            // downloadProgress runs from 0 to 1 and is scaled to 0–100, e.g. 0.42 becomes 42 on
            // the slider and in the text.
            downloadProgressBar.value = downloadWebRequest.downloadProgress * 100;
            downloadProgressTxt.text = downloadProgressBar.value.ToString();
            yield return null;
        }

        if (downloadWebRequest.result != UnityWebRequest.Result.Success)
        {
            downloadBtn.interactable = true;
        }
        else
        {
            // Only a successful response is written, with the whole body held in memory and
            // written at once.
            File.WriteAllBytes(Path.Combine(path, fileName), downloadWebRequest.downloadHandler.data);
        }
        downloadWebRequest.Dispose();


        // Both buttons are re-enabled whatever the result, so a failed download can be retried.
        downloadBtn.interactable = true;
        runExeBtn.interactable = true;
    }

    private void OnDestroy()
    {
        // Ends any DownloadFile loops still polling when the component is destroyed.
        StopAllCoroutines();
    }
}
