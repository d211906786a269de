/*
 * Serializable artifact kinds with explicit values. Url (2) and URL (3) differ only in case, yet
 * they are distinct values.
 */
using System;

namespace SolviRia.FinalBuilderServer.ServerAPI
{
  [Serializable]
  public enum ArtifactType
  {
    File = 0,
    Folder = 1,
    Url = 2,
    URL = 3,
    Installer = 4,
    Exe_File = 5,
    Zip_File = 6,
    Rar_File = 7,
    Jar_File = 8,
    War_File = 9,
    Html_File = 10,
    Txt_File = 11,
  }
}
