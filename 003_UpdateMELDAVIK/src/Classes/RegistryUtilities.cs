/*
 * Copies a registry key with all its values and subkeys to a new name, under the same parent or
 * another one. A rename is done as a copy followed by deleting the source tree.
 */
using System.Linq;
using Microsoft.Win32;

namespace UpdateMELDAVIK.Classes
{
  /// <summary>
  /// Copies and renames registry keys.
  /// </summary>
  internal class RegistryUtilities
  {
      public bool RenameSubKey(RegistryKey parentKey, 
          string subKeyName, string newSubKeyName)
   {
     // Copy before delete: reversing the order would destroy the data before it is duplicated.
     // Both methods always return true; failures surface only as exceptions.
     CopyKey(parentKey, subKeyName, parentKey, newSubKeyName);
     parentKey.DeleteSubKeyTree(subKeyName);
     return true;
   }

   public bool CopyKey(RegistryKey parentKey, 
     string keyNameToCopy, RegistryKey childKey, 
     string newKeyName)
   {
     //Create new key
     using RegistryKey destinationKey = 
       childKey.CreateSubKey(newKeyName);

     //Open the sourceKey we are copying from
     using RegistryKey sourceKey = parentKey.OpenSubKey(keyNameToCopy);

     // If the source key does not exist, OpenSubKey yields null and this call throws after the
     // destination key has already been created.
     RecurseCopyKey(sourceKey, destinationKey);

     return true;
   }

   private void RecurseCopyKey(
     RegistryKey sourceKey, RegistryKey destinationKey)
   {
     //copy all the values
     foreach(string valueName in sourceKey.GetValueNames())
     {
       object objValue = sourceKey.GetValue(valueName);
       // Keeping the value kind preserves types such as DWORD or multi-string in the copy.
       RegistryValueKind valKind = 
         sourceKey.GetValueKind(valueName);
       destinationKey.SetValue(valueName, objValue, valKind);
     }

     //For Each subKey 
     //Create a new subKey on destinationKey 
     //Call myself 
     foreach(string sourceSubKeyName in sourceKey.GetSubKeyNames())
     {
       using RegistryKey sourceSubKey = 
         sourceKey.OpenSubKey(sourceSubKeyName);
       using RegistryKey destSubKey =
         destinationKey.CreateSubKey(sourceSubKeyName);
       // Depth-first: each subkey's values are copied before its own children.
       RecurseCopyKey(sourceSubKey, destSubKey);
     }
   }
  }
}
