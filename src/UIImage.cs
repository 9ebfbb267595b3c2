/*
 * UIImage.cs
 * 可以控制置灰的UI组件
 */


using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
[AddComponentMenu("UI/UIImage")]
public class UIImage : Image
{
	/// <summary>
	/// Made once per instance and set as the image's material; later shader swaps change this
	/// material.
	/// </summary>
	private Material curMaterial = null;
	

	private Shader normalShader = null;
	private Shader greyShader = null;

	[SerializeField]
	public bool _enable = true;

	protected override void Awake()
	{
		GetMaterial();
	}

	public bool isEnabled
	{
		get
		{
			return _enable;
		}
		set
		{  
			if(_enable != value)
			{
				_enable = value;

				// Only a real change swaps the shader, so setting the same value twice does
				// nothing.
				GetMaterial().shader = _enable ? normalShader : greyShader;
			}
		}
	}

	
	private Material GetMaterial()
	{
		if(greyShader == null) 
		{
			greyShader = Shader.Find ("Unlit/Transparent Grey");
		}

		if(normalShader == null)
		{ 
			normalShader = Shader.Find("Unlit/Transparent Colored");
		}

		if(curMaterial == null)
		{
			// The first shader follows the serialized _enable, so an image saved as disabled
			// starts grey.
			curMaterial = new Material(isEnabled? normalShader : greyShader);
			material = curMaterial;
		}

		return material;
	}
}
