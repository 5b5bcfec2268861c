/*
 * Static file helpers over System.IO that check their preconditions first and throw a plain
 * Exception when one fails. A name must be non-empty, a file must exist before it is read, written
 * or deleted, and it must not exist before it is created. Append and prepend read the whole file,
 * join the strings in memory and write the result back. currentPath is a shared prefix that
 * callers set and that GetRelativeFilePath puts in front of a file name.
 */
using System;
using System.IO;
using UnityEngine;

namespace Garmerel.Utils {
   public class FileManager 
   {
      
      protected static string currentPath;
      
      public static string GetPersistentDataPath(){ 
         string path = Application.persistentDataPath; 
         return path;
      }
      
      public static string GetCurrentPath(){ return currentPath; }
      
      public static void SetCurrentPath(string path){ currentPath = path; }
      
      public static string GetRelativeFilePath(string fileName){ 
         // This is plain concatenation, so the prefix needs its own trailing separator: data/ plus
         // save.txt gives data/save.txt, but data plus save.txt gives datasave.txt.
         return GetCurrentPath()+fileName;
      }
      
      public static void CreateFile(string fileName) 
      {
         ValidateFileDoesNotExist(fileName);
         // Parent folders are made first; for example, saves/slot1.txt creates saves. A bare file
         // name has an empty directory part, which CreateDirectory skips.
         CreateDirectory(Path.GetDirectoryName(fileName));
         FileStream fs = File.Create(fileName);
         fs.Close();
      }
      
      public static void CreateDirectory(string directoryName){
         
         if( directoryName != string.Empty && !GetDirectoryExists( directoryName ) ){
            Directory.CreateDirectory( directoryName );
         }
      }
      
      public static bool GetDirectoryExists(string directoryName){
      
         return Directory.Exists( directoryName );
      }
      
      public static void DeleteFile(string fileName) 
      {
         ValidateFileExists(fileName);
         File.Delete(fileName);
      }
      
      public static bool GetFileExists(string fileName){
         ValidateFileName(fileName);
         return File.Exists(fileName);
      }

      public static string GetFileContents(string fileName) 
      {
         ValidateFileExists(fileName);
         string fileContents = File.ReadAllText(fileName);
         return fileContents;
      }
      
      public static void SetFileContents(string fileName, string fileContentsNew) 
      {
         ValidateFileExists(fileName);
         // Replaces the whole contents, and the existence check stops this call from creating a
         // new file.
         File.WriteAllText(fileName, fileContentsNew);
      }
      
      public static void AppendFileContents(string fileName, string fileContentsNew) 
      {
         string fileContents = GetFileContents(fileName);
         fileContents += fileContentsNew;
         SetFileContents(fileName, fileContents);
      }
      
      public static void PrependFileContents(string fileName, string fileContentsNew)
      {
         string fileContents = GetFileContents(fileName);
         fileContents = fileContentsNew + fileContents;
         SetFileContents(fileName, fileContents);
      }
      
      public static void TruncateFileContents(string fileName) 
      {
         SetFileContents(fileName, string.Empty);
      }
   	
   	protected static bool GetFileNameIsValid(string fileName) 
      {
   		// Only the length is checked; a null name fails here on Length with a
   		// NullReferenceException.
   		bool returnValue = (fileName.Length > 0);
   		return returnValue;
   	}
   	protected static void ValidateFileName(string fileName) 
      {
   		bool fileNameIsValid = GetFileNameIsValid(fileName);
         
   		if (!fileNameIsValid) {
   			throw (new Exception("Invalid file name"));
   		}
   	}
   	protected static void ValidateFileExists(string fileName) 
      {
   		bool fileExists = GetFileExists(fileName);
         
   		if (!fileExists) {
   			throw (new Exception("File does not exist"));
   		}
   	}
   	protected static void ValidateFileDoesNotExist(string fileName)
      {
   		bool fileExists = GetFileExists(fileName);
         
   		if (fileExists) {
   			throw (new Exception("File already exists"));
   		}
   	}

   }
		
}
