// The app's streaming assets (shipped inside the app, not downloaded): the files the boot copies out of them into the
// install folder, the embedded audio (AudioManager.GetEmbeddedAudioList, .ogg) and the SpriteStudio shader bundle
// (AssetBank.BootInit). The sounds and the shader are not here: each is a blank placeholder.
using System.IO;
using UnityEngine;

namespace Start
{
    public static class StreamingAssets
    {
        static readonly string[] Files =
        {
            "bgm/bgm_0005.ogg", "se/se_0001.ogg", "se/se_0002.ogg", "voice/00000000.ogg", "android/ssp_shader.dat",
        };

        public static void Write()
        {
            foreach (string file in Files)
            {
                string path = Path.Combine(Application.streamingAssetsPath, file);
                if (File.Exists(path)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, new byte[] { 0 });
            }
        }
    }
}
