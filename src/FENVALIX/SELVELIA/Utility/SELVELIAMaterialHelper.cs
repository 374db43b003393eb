/*
 * Rebuilds downloaded materials onto template materials loaded from Resources, choosing the
 * template from the source's _Mode value and shader name. Downloads go through AssetDownloadHelper
 * under the material's 010 variant name, and the rebuilt material is passed to the caller.
 * Materials whose shader is missing or an error shader get a fresh template with no copied
 * properties; others get the template with all source properties copied in.
 */
using FENVALIX.SELVELIA.Utility;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace FENVALIX.SELVELIA.Utility
{
	public static class SELVELIAMaterialHelper
	{
		// Shader Modes
		enum ShaderModesEnum
		{
			/// <summary>
			/// Values 0 to 3 match what is read from a material's _Mode property; 101 and 102 are
			/// chosen here from the shader name when _Mode is 0.
			/// </summary>
			Standard = 0,
			Cutout = 1,
			Fade = 2,
			Transparent = 3,
			Standard_Specular_Setup = 101,
			Standard_Roughness_Setup = 102
		}

		/// <summary>
		/// Each template name must match a material in a Resources folder, since Resources.Load
		/// looks them up by name.
		/// </summary>
		static Dictionary<ShaderModesEnum, string> shaderMap = new Dictionary<ShaderModesEnum, string>
		{
			{ ShaderModesEnum.Standard, DEFAULT_STANDARD_MAT_NAME },
			{ ShaderModesEnum.Standard_Specular_Setup, "specularSELVELIAMat" },
			{ ShaderModesEnum.Standard_Roughness_Setup, "roughnessSELVELIAMat" },
			{ ShaderModesEnum.Cutout, "cutoutSELVELIAMat" },
			{ ShaderModesEnum.Fade, "fadeSELVELIAMat" },
			{ ShaderModesEnum.Transparent, "transparentSELVELIAMat" }
		};

		/// <summary>
		/// Matches names starting with A, C or F, then an uppercase letter and three digits, e.g.
		/// CB123 or FX999_wood.
		/// </summary>
		const string COLOR_CODE_REGEX_PATTERN = "^[ACF][A-Z](\\d{3}).*";

		const string DEFAULT_STANDARD_MAT_NAME = "standardSELVELIAMat";

		public static void DownloadProcessedMaterial(string matName, Action<Material> onDone, Action<string, float> onProgress = null, Action<string, string> onError = null)
		{
			// The bundle URL and asset lookup use the 010 name, while the caller's name labels the
			// result.
			string _010MatName = GetMaterial010Name(matName);
			string matUrl = UrlHelper.GetMaterialUrl(_010MatName, "prod", "https://resources.example");
			AssetDownloadHelper.instance.GetAssetbundle(matUrl, (name, ab) => 
			{
				Material mat = ab.LoadAsset<Material>(_010MatName);

				if (onDone != null)
				{
					onDone(GetProcessedMaterial(mat, matName));
				}
			}, onError: onError, onProgress: onProgress);
		}

		public static Material GetProcessedMaterial(Material srcMat, string matName)
		{
			// replaces the Error shader and rebuilds the material
			if (IsErrorShader(srcMat)) 
			{
				string shaderName = DEFAULT_STANDARD_MAT_NAME;
				int shaderMode = 0;
				// The source may be null in this branch, so the mode then stays 0 and the standard
				// template is used.
				if (srcMat != null && srcMat.HasProperty("_Mode"))
				{
					shaderMode = srcMat.GetInt("_Mode");
					if (shaderMode == (int)ShaderModesEnum.Standard)
					{
						if (IsSpecularShader(srcMat))
						{
							shaderMode = (int)ShaderModesEnum.Standard_Specular_Setup;
						}
						else if (IsRoughnessShader(srcMat))
						{
							shaderMode = (int)ShaderModesEnum.Standard_Roughness_Setup;
						}
					}
				}

				try
				{
					// An unmapped _Mode such as 4 throws KeyNotFoundException; it is logged and
					// the standard template name is kept.
					shaderName = shaderMap[(ShaderModesEnum)shaderMode];
				}
				catch (System.Exception e)
				{
					Debug.LogError("Unable to find replacement shader for:: " + srcMat.shader.name);
					Debug.LogException(e);
				}

				// Instantiates a new material from the template so the Resources asset itself is
				// not edited.
				Material processedMaterial = new Material(Resources.Load<Material>(shaderName));
				processedMaterial.name = matName + " (Replaced)";

				ReplaceColor(srcMat, matName, processedMaterial);

				return processedMaterial;
			}

			// replaces the Standard shaders and copies over the properties
			else
			{
				string shaderName = DEFAULT_STANDARD_MAT_NAME;
				int shaderMode = 0;
				// Shader-name checks only refine mode 0; e.g. _Mode 0 on a shader named with
				// Specular picks specularSELVELIAMat, while _Mode 1 picks the cutout template
				// whatever the shader name.
				if (srcMat.HasProperty("_Mode"))
				{
					shaderMode = srcMat.GetInt("_Mode");
					if (shaderMode == (int)ShaderModesEnum.Standard)
					{
						if (IsSpecularShader(srcMat))
						{
							shaderMode = (int)ShaderModesEnum.Standard_Specular_Setup;
						}
						else if (IsRoughnessShader(srcMat))
						{
							shaderMode = (int)ShaderModesEnum.Standard_Roughness_Setup;
						}
					}
				}

				try
				{
					shaderName = shaderMap[(ShaderModesEnum)shaderMode];
				}
				catch (System.Exception e)
				{
					Debug.LogError("Unable to find replacement shader for:: " + srcMat.shader.name);
					Debug.LogException(e);
				}

				Material processedMaterial = new Material(Resources.Load<Material>(shaderName));
				// Copies every property onto the template while keeping the template's shader.
				processedMaterial.CopyPropertiesFromMaterial(srcMat);
				processedMaterial.name = matName + " (Processed)";

				ReplaceColor(srcMat, matName, processedMaterial);
				
				return processedMaterial;
			}
		}

		private static void ReplaceColor(Material srcMat, string matName, Material _output)
		{
		}

		public static string GetMaterial010Name(string matName)
		{
			if (Regex.IsMatch(matName, COLOR_CODE_REGEX_PATTERN))
			{
				// Swaps the three digits at positions 2 to 4 for 010 and keeps the rest, e.g.
				// AB123xyz becomes AB010xyz; other names pass through unchanged.
				return matName.Substring(0, 2) + "010" + matName.Substring(5);
			}
			else
			{
				return matName;
			}
		}

		#region material type validation methods

		/// <summary>
		/// Case-sensitive check of the first character.
		/// </summary>
		public static bool Is_F_Material(string matName)
		{
			return matName.StartsWith("F");
		}
		private static bool IsErrorShader(Material mat)
		{
			return mat == null
			     || mat.shader == null
			     || string.IsNullOrEmpty(mat.shader.name)
			     || mat.shader.name.Contains("ErrorShader");
		}
		/// <summary>
		/// Case-sensitive substring test on the shader name.
		/// </summary>
		private static bool IsSpecularShader(Material mat)
		{
			return mat.shader.name.Contains("Specular");
		}
		private static bool IsRoughnessShader(Material mat)
		{
			return mat.shader.name.Contains("Roughness");
		}		
		#endregion
	}
}
