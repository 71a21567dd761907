/*
 * Builds colour-swap lookup textures for the player sprite. Each of ten reference colours for
 * body, belly, boots and jets is mapped to a shade from a named palette. The mapping is written
 * into a 256 by 256 texture addressed by the reference colour's blue and green channels.
 * SetPalletteList sorts the palette array into per-part store lists, GetPallette resolves names,
 * and GetSwapTexture combines them and caches one texture per name combination.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Seltemex.JumpJetRex
{
    public class PaletteManager : MonoBehaviour
    {
        /// <summary>
        /// Reference colours as they appear in the source art; each is the lookup address for one
        /// swap, and a part with no matching palette maps to itself.
        /// </summary>
        public Color32 bodyColorMid1;
        public Color32 bodyColorMid2;
        public Color32 bodyColorDark;
        public Color32 bodyColorLight;
        public Color32 bellyColorLight;
        public Color32 bellyColorDark;
        public Color32 bootsColorLight;
        public Color32 bootsColorDark;
        public Color32 jetsColorLight;
        public Color32 jetsColorDark;

        public ColorPalletteData[] palletteList;
        public List<ColorPalletteData> boots;
        public List<ColorPalletteData> jets;
        public List<ColorPalletteData> bodies;
        public List<ColorPalletteData> bellies;
        
        /// <summary>
        /// Keyed by the four names joined with underscores; a cached texture is handed back as the
        /// same shared object on later calls.
        /// </summary>
        private Dictionary<string, Texture2D> swapTextureCache = new Dictionary<string, Texture2D>();

		/// <summary>
		/// Only palettes marked for sale are sorted, and one palette can land in several part
		/// lists.
		/// </summary>
		public void SetPalletteList(ColorPalletteData[] data)
        {
            this.palletteList = data;
            boots = new List<ColorPalletteData>();
            jets = new List<ColorPalletteData>();
            bodies = new List<ColorPalletteData>();
            bellies = new List<ColorPalletteData>();

		    foreach(var p in palletteList)
            {
                if (!p.sellInStore) continue;
                if (p.useAsBody) bodies.Add(p);
                if (p.useAsBelly) bellies.Add(p);
                if (p.useAsBoots) boots.Add(p);
                if (p.useAsJets) jets.Add(p);
            }
             
        }

        void Awake()
        {
            
        }

        void Update()
        {
            if(Application.isEditor)
            {

            }
        }

        public string[] GetPalletteNames()
        {
            string[] names = new string[palletteList.Length];
			for(int i=0;i<palletteList.Length;i++)
            {
                names[i] = palletteList[i].name;
            }
            return names;
        }

        /// <summary>
        /// Scans from the end, so with duplicate names the last entry wins. No match gives null,
        /// which GetSwapTexture treats as keeping the reference colour.
        /// </summary>
        public ColorPalletteData GetPallette(string name)
        {
            int i = palletteList.Length;
            while (i-- > 0) if (palletteList[i].name == name) return palletteList[i];
            
            return null;
        }
      
        public Texture2D GetSwapTexture(string bodyName = "", string bellyName = "", string bootName = "", string jetsName = "")
        {
            string cacheKey = null;
            // Caching needs body and belly names; null boot or jets names join as empty text, so
            // null and "" share a key, for example "Green2_Yellow2__".
            if(bodyName != null && bellyName != null)
            {
                cacheKey = bodyName + "_" + bellyName + "_" + bootName + "_" + jetsName;

                if (swapTextureCache.ContainsKey(cacheKey))
                {
                    return swapTextureCache[cacheKey];
                } 
            }

            var body = GetPallette(bodyName);
            var belly = GetPallette(bellyName);
            var boot = GetPallette(bootName);
            var jet = GetPallette(jetsName);

            List<SwappedPixel> swaps = new List<SwappedPixel>();

            //BELLY
            var _newBellyColorLight = belly != null ? belly.mid1.c32 : bellyColorLight;
            // High-contrast belly palettes use the dark shade instead of mid2 for the dark belly
            // tone.
            var _newBellyColorDark =  belly != null 
                        ? (belly.highContrast ? belly.dark.c32 : belly.mid2.c32) 
                        : bellyColorDark;

            swaps.Add(new SwappedPixel(bellyColorLight, _newBellyColorLight));
            swaps.Add(new SwappedPixel(bellyColorDark, _newBellyColorDark));


            //body
            var _newBodyColorMid1 = body != null ? body.mid1.c32 : bodyColorMid1;
            var _newBodyColorMid2 = body != null ? body.mid2.c32 : bodyColorMid2;
            var _newBodyColorLight = body != null ? body.light.c32 : bodyColorLight;
            var _newBodyColorDark = body != null ? body.dark.c32 : bodyColorDark;

            swaps.Add(new SwappedPixel(bodyColorMid1, _newBodyColorMid1));
            swaps.Add(new SwappedPixel(bodyColorMid2, _newBodyColorMid2));
            swaps.Add(new SwappedPixel(bodyColorLight, _newBodyColorLight));
            swaps.Add(new SwappedPixel(bodyColorDark, _newBodyColorDark));
       
            //boots
            var _newBootsColorLight = boot != null ? boot.mid2.c32 : bootsColorLight;
            var _newBootsColorDark = boot != null ? boot.dark.c32 : bootsColorDark;

            swaps.Add(new SwappedPixel(bootsColorLight, _newBootsColorLight));
            swaps.Add(new SwappedPixel(bootsColorDark, _newBootsColorDark));


            //jets 
            var _newJetsColorLight = jet != null ? jet.light.c32 : jetsColorLight;
            var _newJetsColorDark = jet != null ? jet.mid2.c32 : jetsColorDark;


            swaps.Add(new SwappedPixel(jetsColorLight, _newJetsColorLight));
            swaps.Add(new SwappedPixel(jetsColorDark, _newJetsColorDark));

            Texture2D tex = new Texture2D(256, 256, TextureFormat.ARGB32, false);

            // Cleared to transparent so cells with no swap read as alpha zero.
            for (int x = 0; x < tex.width; x++)
            {
                for (int y = 0; y < tex.height; y++)
                {
                    tex.SetPixel(x, y, Color.clear);
                }
            }


            // Walks swaps from last to first, so earlier entries, belly first, overwrite later
            // ones wherever their blocks overlap.
            int ind = swaps.Count;
            while (ind-- > 0)
            {
                var sourceC = swaps[ind].sourceColor;
                var swapC = swaps[ind].swapColor;

                // Red is ignored, so reference colours differing only in red share a cell. Each
                // swap also fills a 10 by 10 block from -5 to +4 around its cell, clipped to the
                // texture. A source with blue 100 and green 40 covers x 95 to 104 and y 35 to 44,
                // so nearby blue and green values look up the same colour.
                tex.SetPixel(sourceC.b, sourceC.g, swapC);
                int x = sourceC.b;
                int y = sourceC.g;
                int range = 5;
                for (int _x = -range; _x < range; _x++)
                {
                    for (int _y = -range; _y < range; _y++)
                    {
                        if (x + _x < 0 || x + _x > 255) continue;
                        if (y + _y < 0 || y + _y > 255) continue;
                        tex.SetPixel(x + _x, y + _y, swapC);

                    }
                }


            }


            // Clamp and point filtering keep lookups from blending neighbouring entries or
            // wrapping at the edges.
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.filterMode = FilterMode.Point;
            tex.Apply();


            // if playing in the editor, save this texture to disk for debugging.
            if (Application.isEditor)
            {
                // Every uncached call overwrites the same file, so it holds the most recent table.
                byte[] bytes = tex.EncodeToPNG();
                System.IO.File.WriteAllBytes(Application.dataPath + @"/Gfx/Palettes/" + "_LookupTable.png", bytes);
            }

            if(cacheKey != null)
                swapTextureCache.Add(cacheKey, tex);

            return tex;
      
        }


        
       
    }

    [Serializable]
    [FullSerializer.fsObject]
    public struct SwappedPixel
    {
        public Color32 sourceColor;
        public Color32 swapColor;

        public SwappedPixel(Color32 sourceColor, Color32 swapColor)
        {
            this.sourceColor = sourceColor;
            // Forcing the swap colour opaque keeps written cells distinct from the cleared
            // background; the source colour keeps its alpha.
            swapColor.a = 255;
            this.swapColor = swapColor;
        }
    }


    [Serializable]
    [FullSerializer.fsObject]
    public class PalletteType
    {
        static public string Green2 =       "Green2";
        static public string Yellow2 =      "Yellow2";
        static public string JetsWhite =    "JetsWhite";
        static public string BootsGrey =    "BootsGrey";
        static public string BootsWhite =   "BootsWhite";
    }


   


}
