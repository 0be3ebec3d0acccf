using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

public class SheetManager {

	public static bool isLoaded = false;

	private static Dictionary<string, Dictionary<string, string[]>> dictionaries;
	public static Dictionary<string, Dictionary<string, string[]>> Dictionaries {
		get{
			if(dictionaries == null) ReloadDictionaries();
			return dictionaries;
		}
	}

	private static List<string> fileNames;

	public static List<string> FileNames {
		get {
			if(fileNames == null) ReloadDictionaries();
			return fileNames;
		}
		set {
			fileNames = value;
		}
	}

	public const string DataDirectoryName = "Data"; //Relative to assets/resources

	public static string DataPath {
		get {
			return Application.dataPath + "/Resources/" + DataDirectoryName + "/";
		}
	}

	public static string TextFilePath {
		get {
			return DataPath + "Text/";
		}
	}

	public static string Language = "en"; // <- override this at runtime somewhere depending on language choices.

	public static string CurrentLanguagePath {
		get {
			return TextFilePath + Language + "/";
		}
	}

	// Rebuilds text dictionaries.
	public static void ReloadDictionaries() {

		dictionaries = new Dictionary<string, Dictionary<string, string[]>>();		
		
		// Read the list of csv files from the DataFileList.txt file which is generated at build time
		List<string> allCSVFiles = new List<string> ();
        TextAsset dataFilesList = (TextAsset)Resources.Load("DataFilesList");
		allCSVFiles.AddRange(dataFilesList.text.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries));

        foreach (string csvFilePath in allCSVFiles) {

            string filename = Path.GetFileName(csvFilePath);
			if (dictionaries.ContainsKey (filename.Split ('.') [0])) {
				dictionaries [filename.Split ('.') [0]] = ReadCSVToDict (csvFilePath);
			} else {
				dictionaries.Add (filename.Split ('.') [0], ReadCSVToDict (csvFilePath));	
			}
		}

		FileNames = allCSVFiles.Select( Path.GetFileName ).ToList();

		isLoaded = true;
		
	}

	// Read a CSV file to Dictionary format
	public static Dictionary<string, string[]> ReadCSVToDict(string filePath) {

		Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();

		if(Debug.isDebugBuild && Application.platform.Equals(RuntimePlatform.WindowsPlayer)) {

			fgCSVReader.LoadFromFile(Application.dataPath + "/Resources/" + filePath, AddValuesToDict,mDictionary);

		} else {

			// Load TextAsset and manually convert to string as fgCSVReader cant read TextAssets.
			string tAssetsPath = Path.GetDirectoryName( filePath ) + "/" + Path.GetFileNameWithoutExtension(filePath);
			string text = (Resources.Load(tAssetsPath) as TextAsset).text;
			fgCSVReader.LoadFromString(text, AddValuesToDict, mDictionary);

		}

		return (mDictionary);
	}

	// Parser method for CSV file.
	private static void AddValuesToDict(int line_index, List<string> line, Dictionary<string, string[]> dictionary) {

		if( !line[0].StartsWith("//") && line[0] != string.Empty) {

			if(dictionary.ContainsKey(line[0])) {
				Debug.LogError("SheetManager: There is a duplicate value! (" + line[0] + ")");
			} else {
				dictionary.Add(line[0], line.Skip(1).ToArray());
			}
		}
	}

	// Returns a named key from reference. Useful for applying both a reference and tags to a single UIText entry.
	// eg. {Achievements:FreeStufflAchievementDesc[0]} {0} --> {Achievements:FreeStufflAchievementDesc}
	public static string GetKeyNameFromText(string text) {
		// get Enum Value
		Match match = Regex.Matches(text, @"({)(.*?)(})")[0];
		return match.Value.Substring(1, match.Length-2).Split('[')[0];
	}

	public static string ReplaceText (string text,string file) {
		bool success;
		return ReplaceText(text,file,out success);
	}

	// Process a string, checking it for tags and references, replacing text and returning a string.
	public static string ReplaceText (string text, string file, out bool success) {

		success = false;
		string offsetFile = file.Split ('.') [0]; // < remove the file extensions, so that startswith comparisions can be made below.

		string result = string.Empty;
		int prevEnd = 0;

		// Search text for tags
		foreach(Match match in Regex.Matches(text, @"({)(.*?)(})")) {
			result += text.Substring(prevEnd, match.Index-prevEnd);
			prevEnd = match.Index + match.Length;
			string textTag = match.Value.Substring(1, match.Length-2);
			result += FindKey(offsetFile, textTag, out success);
		}

		result += text.Substring(prevEnd, text.Length-prevEnd);
		result = GetTextFromReference(result);

		return result;
	}

	public static string GetTextFromReference (string referenceString) {

		string result = referenceString;

		if(referenceString.StartsWith("@")) {
			string textTag = referenceString.Substring(1, referenceString.Length-1);
			string[] tagParts = textTag.Split(":"[0]);
			bool success;
			if(tagParts.Length == 2) result = FindKey(tagParts[0], tagParts[1], out success);	// <--- Is there another reference? Where the initial tag is a reference to another string.
		} else {
			// Search text for tags
			foreach(Match match in Regex.Matches(referenceString, @"({)(.*?)(})")) {
				string textTag = match.Value.Substring(1, match.Length-2);
				string[] tagParts = textTag.Split(":"[0]);
				bool success;
				if(tagParts.Length == 2) result = result.Replace("{" + textTag + "}", FindKey(tagParts[0], tagParts[1], out success)); // <--- Is there another reference? Where the second tag is a reference to another string.
			}
		}

		return result;
	}

	// Find the requested key in the requested dictionary.
	public static string FindKey(string file, string key, out bool success) {

		success = false;
		string result = string.Empty;

		int index = 0;

		Match indexMatch;
		indexMatch = Regex.Match (key, @"(?<=\[)(.*?)(?=\])");

		// If the key contains [i] notation (array designator) remove this and store it to index.
		if (indexMatch.Success) {
			key = key.Replace ("[" + indexMatch.Value + "]", string.Empty);
		}

		if (Dictionaries [file].ContainsKey (key)) {
			
			if (indexMatch.Success) {
				
				if (int.TryParse (indexMatch.Value, out index) && index < Dictionaries [file] [key].Length && index >= 0) {
					result += Dictionaries [file] [key] [index];
					success = true;
				} else {
					result += "{" + key + "}";
				}
			} else {

				try {
					result += Dictionaries [file] [key] [0];
					success = true;
				} catch (System.IndexOutOfRangeException ex) {
					Debug.LogError ("SheetManager: " + file + ":" + key + " is null or invalid; " + ex.Message);
					success = false;
				}
			}

		} else {
			result += "{" + key + "}";
		}

		return result;
	}
}
