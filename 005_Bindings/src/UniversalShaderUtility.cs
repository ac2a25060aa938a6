/*
 * Inspects and edits materials that use the CustomMobile/Universal shader. Static helpers find
 * such materials and test bits of their _FeatureMask float, and a shared ShaderFeatureManager,
 * created lazily, mirrors one material's settings. UpdateMaterialInstance binds a material,
 * ReadFeatures turns its properties into enabled features, OptimizeToLod picks which of those stay
 * used under _LodLimit, and SetAllKeywords writes blend state, keywords and the mask back. A
 * feature's cost is its lodImpact, and its qualityImpact decides what is dropped first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

public static class UniversalShaderUtility
{
    /// <summary>
    /// Bit values stored in the material's _FeatureMask as a float, for example Color plus
    /// NormalMap is 1 + 4 = 5.
    /// </summary>
    [Flags]
    public enum FeatureFlags
    {
        None = 0,
        Color = 1 << 0,
        MainTexture = 1 << 1,
        NormalMap = 1 << 2,
        CubeReflection = 1 << 3
    }
    
    /// <summary>
    /// One entry per shader keyword. Several names share one mask bit, and the lighting names have
    /// no bit at all.
    /// </summary>
    public enum FeatureName
    {
        None, LightingUnlit, LightingVertexLit, LightingLambert, LightingBlinnPhong, LightingOrenNayar,
        Color, VertexColor, MainTexture, NormalMap, CubemapReflection, SkyboxReflection
    }
    
    public enum BlendMode
    {
        Opaque, Cutout, Fade, Transparent
    }

    public enum ReflectionSource
    {
        Cubemap, Skybox,
    }
    
    public enum LightingMode
    {
        Unlit, VertexLit, Lambert, BlinnPhong, OrenNayar
    }
    
    public enum ColorMode
    {
        Custom, Vertex
    }

    private const string ShaderName = "CustomMobile/Universal";

    private static ShaderFeatureManager _featureManager;

    /// <summary>
    /// Created on first access and then shared by every caller, so all callers see the same bound
    /// material and state.
    /// </summary>
    internal static ShaderFeatureManager FeatureManager => _featureManager ?? (_featureManager = new ShaderFeatureManager());
    
    /// <summary>
    /// Maps both color names to Color and both reflection names to CubeReflection. Lighting names
    /// and None give None, so toggling them changes no bit.
    /// </summary>
    private static FeatureFlags NameToFlag(FeatureName featureName)
    {
        switch (featureName)
        {
            case FeatureName.Color: case FeatureName.VertexColor:
                return FeatureFlags.Color;
            case FeatureName.MainTexture:
                return FeatureFlags.MainTexture;
            case FeatureName.NormalMap:
                return FeatureFlags.NormalMap;
            case FeatureName.CubemapReflection: 
            case FeatureName.SkyboxReflection:
                return FeatureFlags.CubeReflection;
            default:
                return FeatureFlags.None;
        }
    }

    [UsedImplicitly]
    public static List<Material> FindAllValidMaterials()
    {
        // Reads only each renderer's first shared material, so renderers that use this shader in a
        // later slot are not found.
        return UnityEngine.Object.FindObjectsOfType<Renderer>().Where(m => m.sharedMaterial != null && m.sharedMaterial.shader.name == ShaderName).Select(m => m.sharedMaterial).ToList();
    }

    [UsedImplicitly]
    public static bool IsUsingMobileUniversalShader(Material material)
    {
        return material.shader.name == UniversalShaderUtility.ShaderName;
    }

    [UsedImplicitly]
    public static bool IsFeatureEnabled(Material material, FeatureFlags feature)
    {
        if (material.shader.name != ShaderName)
        {
            Debug.LogError("This material doesn't use mobile universal shader!");
            return false;
        }
        var featureFlags = (FeatureFlags)material.GetFloat("_FeatureMask");
        // True if any bit in the given flags is set, so asking for Color plus MainTexture against
        // a mask of 1 returns true.
        return (feature & featureFlags) != 0;
    }
    
    public class ShaderFeatureManager
    {
        /// <summary>
        /// lodImpact is the cost counted against the LOD limit, and a negative qualityImpact marks
        /// a basic feature that is always kept. isEnabled means the material asks for the feature,
        /// and isUsed means its keyword will be switched on.
        /// </summary>
        private class ShaderFeature
        {
            public int lodImpact;
            public int qualityImpact;
            public FeatureName fallbackFeature;
            public string shaderKeyword;
            public bool isEnabled;
            public bool isUsed;
        }
        
        /// <summary>
        /// Every name except None has an entry, so passing None to an indexer lookup throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<FeatureName, ShaderFeature> shaderFeatures;
        private FeatureFlags featureFlags;
        private BlendMode blendMode;
        private Material currentMaterial;

        internal ShaderFeatureManager()
        {
            shaderFeatures = new Dictionary<FeatureName, ShaderFeature>
            {
                {FeatureName.LightingUnlit, new ShaderFeature
                {
                    lodImpact = 100, qualityImpact = -1,
                    shaderKeyword = "LIGHTING_UNLIT"
                }},
                
                {FeatureName.LightingVertexLit, new ShaderFeature
                {
                    lodImpact = 110, qualityImpact = -1,
                    shaderKeyword = "LIGHTING_VERTEXLIT"
                }},
                
                {FeatureName.LightingLambert, new ShaderFeature
                {
                    lodImpact = 120, qualityImpact = -1,
                    shaderKeyword = "LIGHTING_LAMBERT"
                }},
                
                {FeatureName.LightingBlinnPhong, new ShaderFeature
                {
                    lodImpact = 130, qualityImpact = 70, fallbackFeature = FeatureName.LightingLambert,
                    shaderKeyword = "LIGHTING_BLINNPHONG"
                }},
                
                {FeatureName.LightingOrenNayar, new ShaderFeature
                {
                    lodImpact = 140, qualityImpact = 70, fallbackFeature = FeatureName.LightingLambert,
                    shaderKeyword = "LIGHTING_ORENNAYAR"
                }},
                
                {FeatureName.Color, new ShaderFeature
                {
                    lodImpact = 10, qualityImpact = -2,
                    shaderKeyword = "USE_COLOR"
                }},
                
                {FeatureName.VertexColor, new ShaderFeature
                {
                    lodImpact = 10, qualityImpact = -2,
                    shaderKeyword = "USE_VC"
                }},
                
                {FeatureName.MainTexture, new ShaderFeature
                {
                    lodImpact = 50, qualityImpact = -3,
                    shaderKeyword = "USE_TEXTURE"
                }},
                
                {FeatureName.NormalMap, new ShaderFeature
                {
                    lodImpact = 100, qualityImpact = 50,
                    shaderKeyword = "USE_BUMPMAP"
                }},
                
                {FeatureName.CubemapReflection, new ShaderFeature
                {
                    lodImpact = 50, qualityImpact = 30,
                    shaderKeyword = "USE_REFLECTIONS"
                }},
                
                {FeatureName.SkyboxReflection, new ShaderFeature
                {
                    lodImpact = 40, qualityImpact = 30,
                    shaderKeyword = "USE_SKYBOX"
                }},
            };
        }

        public bool GetFeatureToggleValue(FeatureName featureName)
        {
            var flag = NameToFlag(featureName);
            // For lighting names the flag is None, so the result is always false.
            return (featureFlags & flag) != 0;
        }
        
        public void SetFeatureToggleValue(FeatureName featureName, bool state)
        {
            var flag = NameToFlag(featureName);
            if (state)
            {
                featureFlags |= flag;
            }
            else
            {
                featureFlags &= ~flag;
            }
            // Needs a bound material from UpdateMaterialInstance, and writes the mask at once,
            // even when the flag is None.
            currentMaterial.SetFloat("_FeatureMask", (float)featureFlags);
        }

        public bool IsFeatureEnabled(FeatureName featureName)
        {
            return shaderFeatures[featureName].isEnabled;
        }
        
        public bool IsFeatureUsed(FeatureName featureName)
        {
            return shaderFeatures[featureName].isUsed;
        }

        public int GetFeatureQualitySortingValue(FeatureName featureName)
        {
            var qualityValue = shaderFeatures[featureName].qualityImpact;
            // Negative values are scaled up to sort above positive ones, so -3 gives 300 while 70
            // stays 70.
            return qualityValue <= 0 ? -qualityValue * 100 : qualityValue;
        }
        
        public int GetFeatureLodImpact(FeatureName featureName) => shaderFeatures[featureName].lodImpact;

        public int GetFeatureQualityImpact(FeatureName featureName) => shaderFeatures[featureName].qualityImpact;

        public int GetFallbackLodDifference(FeatureName featureName)
        {
            if (shaderFeatures[featureName].fallbackFeature == FeatureName.None) return 0;
            // The cost saved by switching to the fallback, for example BlinnPhong 130 minus
            // Lambert 120 gives 10. Features with no fallback give 0.
            return shaderFeatures[featureName].lodImpact - shaderFeatures[shaderFeatures[featureName].fallbackFeature].lodImpact;
        }

        public void UpdateMaterialInstance(Material material)
        {
            // The order matters: the material must be stored before ReadFeatures runs, and the
            // features must be read before OptimizeToLod uses them.
            currentMaterial = material;
            ReadFeatures(material);
            OptimizeToLod((int)material.GetFloat("_LodLimit"));
        }

        public void ReadFeatures(Material material = null)
        {
            if (material == null) material = currentMaterial;
            // Flags and blend mode are kept in fields so SetAllKeywords can write them back later.
            // The float property values are truncated to enum values.
            featureFlags = (FeatureFlags)material.GetFloat("_FeatureMask");
            blendMode  = (BlendMode) material.GetFloat("_BlendMode");
            var lightingMode  = (LightingMode)material.GetFloat("_LightMode");
            var colorMode  = (ColorMode) material.GetFloat("_ColorMode");
            var reflectionMode = (ReflectionSource) material.GetFloat("_ReflMode");
            
            // Exactly one lighting feature is enabled when _LightMode holds a value from 0 to 4.
            // Any other value enables none.
            SetFeatureEnabled(FeatureName.LightingUnlit, lightingMode == LightingMode.Unlit);
            SetFeatureEnabled(FeatureName.LightingVertexLit, lightingMode == LightingMode.VertexLit);
            SetFeatureEnabled(FeatureName.LightingLambert, lightingMode == LightingMode.Lambert);
            SetFeatureEnabled(FeatureName.LightingBlinnPhong, lightingMode == LightingMode.BlinnPhong);
            SetFeatureEnabled(FeatureName.LightingOrenNayar, lightingMode == LightingMode.OrenNayar);
            
            // A pure white color counts as no tint, so USE_COLOR stays off even when the Color bit
            // is set.
            SetFeatureEnabled(FeatureName.Color, colorMode == ColorMode.Custom && material.GetColor("_Color") != Color.white && (featureFlags & FeatureFlags.Color) != 0);
            SetFeatureEnabled(FeatureName.VertexColor, colorMode == ColorMode.Vertex && (featureFlags & FeatureFlags.Color) != 0);
            
            // The bool cast uses Unity's object test, so a missing or destroyed texture counts as
            // false.
            SetFeatureEnabled(FeatureName.MainTexture, (bool) material.GetTexture("_MainTex") && (featureFlags & FeatureFlags.MainTexture) != 0);
            // A normal map is only enabled with Lambert, BlinnPhong or OrenNayar lighting, because
            // Unlit and VertexLit are excluded here.
            SetFeatureEnabled(FeatureName.NormalMap, (bool) material.GetTexture("_BumpMap") && (featureFlags & FeatureFlags.NormalMap) != 0 && lightingMode != LightingMode.Unlit && lightingMode != LightingMode.VertexLit);
            SetFeatureEnabled(FeatureName.CubemapReflection, reflectionMode == ReflectionSource.Cubemap && (bool) material.GetTexture("_Cube") &&
                                                 (featureFlags & FeatureFlags.CubeReflection) != 0);
            SetFeatureEnabled(FeatureName.SkyboxReflection, reflectionMode == ReflectionSource.Skybox && (featureFlags & FeatureFlags.CubeReflection) != 0);
        }

        public void SetAllKeywords(Material material = null)
        {
            if (material == null) material = currentMaterial;
            // Blend state comes from the blendMode field set by ReadFeatures, not from the target
            // material.
            SetupMaterialWithBlendMode(material, blendMode);

            SetKeyword(material, FeatureName.LightingUnlit);
            SetKeyword(material, FeatureName.LightingVertexLit);
            SetKeyword(material, FeatureName.LightingLambert);
            SetKeyword(material, FeatureName.LightingBlinnPhong);
            SetKeyword(material, FeatureName.LightingOrenNayar);
            SetKeyword(material, FeatureName.Color);
            SetKeyword(material, FeatureName.VertexColor);
            SetKeyword(material, FeatureName.MainTexture);
            SetKeyword(material, FeatureName.NormalMap);
            SetKeyword(material, FeatureName.CubemapReflection);
            SetKeyword(material, FeatureName.SkyboxReflection);

            // The mask is written back, so any changes made through SetFeatureToggleValue reach
            // this material too.
            material.SetFloat("_FeatureMask", (float)featureFlags);
        }

        /// <summary>
        /// Sums the cost of enabled features whether or not they are used, so it shows the cost
        /// before OptimizeToLod drops anything.
        /// </summary>
        public int MaxCurrentLod => shaderFeatures.Values.Where(s => s.isEnabled).Sum(s => s.lodImpact);
        
        private void SetFeatureEnabled(FeatureName featureName, bool state)
        {
            shaderFeatures[featureName].isEnabled = state;
            // Enabling also marks the feature as used. OptimizeToLod may later clear isUsed
            // without touching isEnabled.
            shaderFeatures[featureName].isUsed = state;
        }

        private void SetKeyword(Material material, FeatureName featureName)
        {
            // Keyword state follows isUsed, not isEnabled, so features dropped for LOD are
            // switched off in the shader.
            if (shaderFeatures[featureName].isUsed)
            {
                material.EnableKeyword(shaderFeatures[featureName].shaderKeyword);
            }
            else
            {
                material.DisableKeyword(shaderFeatures[featureName].shaderKeyword);
            }
        }

        private void SetupMaterialWithBlendMode(Material material, BlendMode newBlendMode)
        {
            switch (newBlendMode)
            {
                case BlendMode.Opaque:
                    material.SetOverrideTag("RenderType", "");
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt("_ZWrite", 1);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    // -1 makes the material use the shader's own render queue. 2450 and 3000 below
                    // are Unity's AlphaTest and Transparent queues.
                    material.renderQueue = -1;
                    break;
                case BlendMode.Cutout:
                    material.SetOverrideTag("RenderType", "TransparentCutout");
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    material.SetInt("_ZWrite", 1);
                    material.EnableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    material.renderQueue = 2450;
                    break;
                case BlendMode.Fade:
                    material.SetOverrideTag("RenderType", "Transparent");
                    // Fade multiplies the source by its alpha, while Transparent below uses One,
                    // which expects color already multiplied by alpha.
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                    material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt("_ZWrite", 0);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.EnableKeyword("_ALPHABLEND_ON");
                    material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    material.renderQueue = 3000;
                    break;
                case BlendMode.Transparent:
                    material.SetOverrideTag("RenderType", "Transparent");
                    material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    material.SetInt("_ZWrite", 0);
                    material.DisableKeyword("_ALPHATEST_ON");
                    material.DisableKeyword("_ALPHABLEND_ON");
                    material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                    material.renderQueue = 3000;
                    break;
            }
        }

        public void OptimizeToLod(int maximumLod)
        {
            // Only enabled features take part. Disabled ones keep the isUsed value set by
            // ReadFeatures.
            var lodSortedFeatures = shaderFeatures.Where(f => f.Value.isEnabled).Select(f => f.Value).ToList();
            var lodRequired = lodSortedFeatures.Sum(f => f.lodImpact);
            
            // If everything fits within the limit, every enabled feature is kept.
            if (lodRequired <= maximumLod)
            {
                foreach (var feature in lodSortedFeatures)
                {
                    feature.isUsed = true;
                }
                return;
            }

            var lodExceeded = false;
            // Sorts by raw qualityImpact, so basic features with negative values come first and
            // are kept, then positive ones are dropped from lowest quality upward.
            lodSortedFeatures.Sort((a, b) => a.qualityImpact.CompareTo(b.qualityImpact));
            
            for (var i = 0; i < lodSortedFeatures.Count; i++)
            {
                var feature = lodSortedFeatures[i];
                // Once the budget is met, every feature still left keeps its isUsed.
                if (lodExceeded)
                {
                    feature.isUsed = true;
                }
                else if (feature.qualityImpact < 0)
                {
                    feature.isUsed = true;
                }
                else
                {
                    // Example: BlinnPhong 130, Color 10, MainTexture 50 and NormalMap 100 give 290
                    // against a limit of 200. NormalMap (50) is dropped first, which leaves 190,
                    // and BlinnPhong is kept. With a limit of 150, BlinnPhong then falls back to
                    // Lambert and saves 10, which leaves 180.
                    var lodImpact = feature.lodImpact;
                    feature.isUsed = false;
                    var usedFallbackName = feature.fallbackFeature;
                    if (usedFallbackName != FeatureName.None)
                    {
                        // The fallback is marked used even though it is not enabled, so its
                        // keyword is switched on in place of the dropped one.
                        shaderFeatures[usedFallbackName].isUsed = true;
                        lodImpact -= shaderFeatures[usedFallbackName].lodImpact;
                    }

                    lodRequired -= lodImpact;
                    // If every positive-quality feature is dropped and the total is still above
                    // the limit, the loop ends with the total still over.
                    if (lodRequired <= maximumLod)
                    {
                        lodExceeded = true;
                    }
                }
            }
        }
    }
}
