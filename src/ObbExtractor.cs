/*
 * Copies two dataset files from the streaming assets Vuforia folder to the same folder under the
 * persistent data path, one file at a time. The files are read with WWW rather than File because
 * on Android streaming assets sit inside the compressed package. The target directory is created
 * when missing. A failed request is logged and the next file is still tried.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ObbExtractor : MonoBehaviour {
    private void Start()
    {
        StartCoroutine(ExtractObbDatasets ());
    }
 
    private IEnumerator ExtractObbDatasets() {
        string[] filesInOBB = {"IbrahimovicVuforiaDatabase.dat", "IbrahimovicVuforiaDatabase.xml"};
        foreach (string filename in filesInOBB) {
            string uri = Application.streamingAssetsPath + "/Vuforia/" + filename;
            string outputFilePath = Application.persistentDataPath + "/Vuforia/" + filename;
 
            if (!Directory.Exists (Path.GetDirectoryName (outputFilePath))) {
                Directory.CreateDirectory (Path.GetDirectoryName (outputFilePath));
            }
 
            WWW www = new WWW (uri);
            yield return www;
            // A failed request writes nothing.
            if (string.IsNullOrEmpty (www.error)) {
                Save (www, outputFilePath);
            } else {
                Debug.Log ("Failure!! - " + www.error);
            }
            // Waits a frame between files before fetching the next one.
            yield return new WaitForEndOfFrame ();
        }
    }
 
    private void Save(WWW w, string outputPath)
    {
        File.WriteAllBytes (outputPath, w.bytes);
        // WriteAllBytes overwrites any existing file. The existence check only decides which
        // message is logged.
        if (File.Exists (outputPath)) {
            Debug.Log ("File successfully saved at: " + outputPath);
        } else {
            Debug.Log ("Failure!! - File does not exist at: " + outputPath);
        }
    }
}
