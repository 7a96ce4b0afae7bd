/*
 * Builds resource paths for three places: the local Build folder, the editor's Assets/Works
 * folder, and a remote root taken from the last call to SetResRemoteRootPath. The typed overloads
 * insert a type folder between the root and the name. Local and remote paths use the type's
 * numeric value for that folder, while editor paths use the enum member's name.
 */
using System;
using Cymevel.Mercenary2.Resource.Internal;

namespace Cymevel.Mercenary2.Resource.Internal
{
    public static class LJResPath
    {
        private static string resRemoteRootPath;

        public static void SetResRemoteRootPath(string path)
        {
            resRemoteRootPath = path;
        }

        public static string GetResLocalPath(string resName)
        {
            return LJPath.Combine("Build", resName);
        }

        public static string GetResLocalPath(string resName, ResTypeEnum resType)
        {
            return LJPath.Combine("Build", ((byte)resType).ToString(), resName);
        }

        public static string GetResEditorPath(string resName)
        {
            return LJPath.Combine("Assets/Works", resName);
        }

        public static string GetResEditorPath(string resName, ResTypeEnum resType)
        {
            return LJPath.Combine("Assets/Works", Enum.GetName(typeof(ResTypeEnum), resType), resName);
        }

        public static string GetResRemotePath(string resName)
        {
            return LJPath.Combine(resRemoteRootPath, resName);
        }

        public static string GetResRemotePath(string resName, ResTypeEnum resType)
        {
            return LJPath.Combine(resRemoteRootPath, ((byte)resType).ToString(), resName);
        }
    }
}
