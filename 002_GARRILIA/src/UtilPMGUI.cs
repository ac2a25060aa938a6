/*
 * A static collection of Unity helpers: platform and screen checks, timestamps and ids, rectangle
 * and sign tests, mesh building and copying, debug line drawing, transform, layer and component
 * utilities, color text serialization, bilinear texture resizing, coroutine waits, camera width,
 * renderer bounds, collider copying and OS version parsing. Most methods stand alone. The only
 * shared state is the separator character, used by both color conversions, and the cached platform
 * flag behind IsInEditor. A few methods reuse others: the one-argument Sign calls the two-argument
 * one, CopyColliderToObject calls GetOrAddComponent, and the GameObject overload of
 * CalculateObjectBounds calls the array overload.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

//////////////////////////////////////////////////////////////////////////
// UtilPMGUI
//////////////////////////////////////////////////////////////////////////
public static class UtilPMGUI
{
    /// <summary>
    /// Joins and splits the three color fields in ColorToString and ColorFromString; as a control
    /// character it does not occur in formatted numbers.
    /// </summary>
    public static char separator = (char)30; // Record separator
    
    /// <summary>
    /// True on the macOS and Windows editors and also on the macOS and Windows desktop players; the
    /// platform check runs once and is cached in isEditor.
    /// </summary>
    public static bool IsInEditor()
    {
        if (isEditor == null)
        {
            isEditor = (Application.platform == RuntimePlatform.OSXEditor ||
                        Application.platform == RuntimePlatform.WindowsEditor ||
                        Application.platform == RuntimePlatform.OSXPlayer ||
                        Application.platform == RuntimePlatform.WindowsPlayer);
        }
        return (bool)isEditor;
    }

    /// <summary>
    /// Stays null until the first IsInEditor call fills it.
    /// </summary>
    static bool? isEditor = null;
    
    /// <summary>
    /// Adds a random offset from 0 to 999999 (the int Range maximum is exclusive) to the current
    /// millisecond timestamp.
    /// </summary>
    public static long CreateUniqueId()
    {
        return TimeStamp() + UnityEngine.Random.Range(0, 1000000); 
    }
    
    public static long TimeStamp()
    {
        // The epoch is converted to local time so that both operands are local, and the difference
        // approximates milliseconds since the Unix epoch.
        return (long)(System.DateTime.Now - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime()).TotalMilliseconds;
    }

	/// <summary>
	/// Edges count as inside. An axis is tested only when its min is not above its max, so a
	/// negative width or height makes any coordinate pass on that axis; for example, Rect(0, 0,
	/// -10, 5) accepts any x.
	/// </summary>
	public static bool Contains(Rect rect, Vector2 position)
	{
		if (rect.xMin <= rect.xMax)
		{
			if (position.x < rect.xMin || position.x > rect.xMax)
			{
				return false;
			}
		}
		
		if (rect.yMin <= rect.yMax)
		{
			if (position.y < rect.yMin || position.y > rect.yMax)
			{
				return false;
			}
		}
		return true;
	}
	
	public static float Sign(float value)
	{
		// Zero maps to 1.
		return Sign(value, 1.0f);
	}
	
	public static Mesh CreateMeshCopy(Mesh sourceMesh)
    {
        // Only vertices, uv, colors and triangles are copied; normals, tangents and other uv
        // channels stay unset. Vertices are assigned before triangles so that the triangle indices
        // have vertices to refer to.
        Mesh mesh = new Mesh { name = sourceMesh.name };
        mesh.Clear();
        mesh.vertices = sourceMesh.vertices;
        mesh.uv = sourceMesh.uv;
        mesh.colors = sourceMesh.colors;
        mesh.triangles = sourceMesh.triangles;
        return mesh;
    }
	
	public static bool IsScreenHD()
    {
        // Taking the shorter and longer sides makes the test independent of orientation: 768x1024
        // passes (768 > 700, 1024 > 1000), while 640x1136 fails on the short side.
        int shortSide = Mathf.Min(Screen.width, Screen.height);
        int longSide = Mathf.Max(Screen.width, Screen.height);

        return (shortSide > 700 && longSide > 1000);
    }
	
	public static void SetMeshColors(Mesh mesh, Color col)
    {
        // One color per vertex, so the array length matches what the mesh requires.
        Color[] colors = new Color[mesh.vertices.Length];
        for (int i = 0; i < mesh.vertices.Length; i ++)
        {
            colors[i] = col;
        }

        mesh.colors = colors;
    }
	
	public static Vector3 TranslatePointerPosition(Camera camera, Vector3 pointer)
    {
        Vector3 pos = camera.ScreenToWorldPoint(pointer);
        // The pointer's own z is discarded, and the point is placed one world unit past the
        // camera's z position.
        pos.z = camera.transform.position.z + 1f;
        return pos;
    }
	
	/// <summary>
	/// Draws the x-y rectangle of the bounds at the center depth, plus a diagonal from the min
	/// corner to the max corner to show the depth extent.
	/// </summary>
	public static void DrawBounds(Bounds bounds, Color col)
	{
		//x
		Debug.DrawLine(new Vector3(bounds.max.x, bounds.max.y, bounds.center.z), new Vector3(bounds.min.x, bounds.max.y, bounds.center.z), col);
		Debug.DrawLine(new Vector3(bounds.max.x, bounds.max.y, bounds.center.z), new Vector3(bounds.max.x, bounds.min.y, bounds.center.z), col);
		Debug.DrawLine(new Vector3(bounds.min.x, bounds.max.y, bounds.center.z), new Vector3(bounds.min.x, bounds.min.y, bounds.center.z), col);
		Debug.DrawLine(new Vector3(bounds.min.x, bounds.min.y, bounds.center.z), new Vector3(bounds.max.x, bounds.min.y, bounds.center.z), col);
		Debug.DrawLine(bounds.min, bounds.max, col);
	}
	
	/// <summary>
	/// Draws the four edges of the rect in the plane z = depth.
	/// </summary>
	public static void DrawRect(Rect rect, Color col, float depth)
    {
        Debug.DrawLine(new Vector3(rect.xMax, rect.yMax, depth), new Vector3(rect.xMin, rect.yMax, depth), col);
        Debug.DrawLine(new Vector3(rect.xMax, rect.yMax, depth), new Vector3(rect.xMax, rect.yMin, depth), col);
        Debug.DrawLine(new Vector3(rect.xMin, rect.yMax, depth), new Vector3(rect.xMin, rect.yMin, depth), col);
        Debug.DrawLine(new Vector3(rect.xMin, rect.yMin, depth), new Vector3(rect.xMax, rect.yMin, depth), col);
    }
	
	/// <summary>
	/// Resets local values, so the object lands on its parent's origin, not the world origin.
	/// </summary>
	public static void ResetTransform(Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
    }
	
	public static void MoveToLayer(Transform root, int layer)
    {
        // An explicit stack gives a depth-first walk without recursion, covering the root and
        // every descendant.
        Stack<Transform> stack = new Stack<Transform>();
        stack.Push(root);
        
        while (stack.Count > 0)
        {
            Transform current = stack.Pop();
            current.gameObject.layer = layer;
            foreach (Transform child in current)
            {
                stack.Push(child);
            }
        }
    }
	
	/// <summary>
	/// Needs at least three fields. Extra fields are ignored, and any parse error falls back to
	/// white. Alpha is always 1, so "0.5&lt;RS&gt;1&lt;RS&gt;0" gives (0.5, 1, 0, 1). float.Parse
	/// uses the current culture, matching the default formatting in ColorToString.
	/// </summary>
	public static Color ColorFromString(string serial)
    {
        string[] subs = serial.Split(separator);

        if (subs.Length > 2)
        {
            try
            {
                return new Color(float.Parse(subs[0]), float.Parse(subs[1]), float.Parse(subs[2]));
            }
            catch
            {
            }
        }

        return Color.white;
    }

    public static string ColorToString(Color color)
    {
        // The empty string forces string concatenation; without it, color.r + separator would add
        // the character's numeric value to the float. Alpha is not written.
        return color.r + "" + separator + color.g + separator + color.b;
    }

	public static float Sign(float value, float defaultWhenZero)
	{
        // NaN fails both comparisons and also returns defaultWhenZero.
        if (value > 0.0f)
        {
            return 1.0f;            
        }
        else if (value < 0.0f)
        {
            return -1.0f;
        }
        return defaultWhenZero;
	}

	public static int BoolToInt(bool val)
    {
        return (val) ? 1 : 0;
    }

    public static bool IntToBool(int val)
    {
        // Any nonzero value counts as true, not just 1.
        return val != 0;
    }


    /// <summary>
    /// True allows auto-rotation to all four orientations. False locks to LandscapeLeft and
    /// disables every auto-rotate flag.
    /// </summary>
    public static void SwitchAutorotationState(bool state)
    {
        if (state == true)
        {
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        else
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        
        Screen.autorotateToLandscapeLeft = state;
        Screen.autorotateToLandscapeRight = state;
        Screen.autorotateToPortrait = state;
        Screen.autorotateToPortraitUpsideDown = state;
    }

	public static T GetOrAddComponent<T>(GameObject gameObject) where T : Component
	{
		T component = gameObject.GetComponent<T>();
		// Unity's overloaded null check also treats destroyed components as missing, so a
		// replacement gets added.
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}
	
	public static bool HasComponentInChildren<T>(GameObject go) where T:Component
	{
		// GetComponentInChildren also checks go itself, so a match on the root counts.
		return go.GetComponentInChildren(typeof(T)) != null;	
	}
	
	/// <summary>
	/// The "parent" here is t itself. GetComponentsInChildren already includes t, so t's component
	/// appears twice, and Distinct removes the duplicate.
	/// </summary>
	public static T[] GetComponentsInChildrenAndParent<T>(Transform t) where T : Component
	{
		var emitters = new List<T>();
		T emitter = t.GetComponent<T>();
		if (emitter != null)
			emitters.Add(emitter);
		
		emitters.AddRange(t.GetComponentsInChildren<T>());
		return emitters.Distinct().ToArray();
	}
	
	/// <summary>
	/// Each level calls GetComponentsInChildren, which already covers the whole subtree, so the
	/// recursion gathers the same components repeatedly; Distinct leaves one entry per component,
	/// and the repeated work grows with hierarchy depth.
	/// </summary>
	public static List<T> GetComponentsInChildrenRecursively<T>(Transform t) where T : Component
	{
		var results = new List<T>();
		results.AddRange(t.GetComponentsInChildren<T>());
		foreach(Transform child in t)
		{
			results.AddRange(GetComponentsInChildrenRecursively<T>(child));
		}
		return results.Distinct().ToList();
	}
	
	public static Mesh PrepareMesh(float meshWidth, float meshHeight)
	{
        // The offset centers the quad on the origin, because the final size is a tenth of the
        // given width and height. For 10 x 4, x runs 0..1 and y runs 0..0.4, and subtracting (0.5,
        // 0.2) gives -0.5..0.5 and -0.2..0.2.
        Vector3 offset = new Vector3(-meshWidth / 20.0f, -meshHeight / 20.0f, 0.0f);

        // Two vertices per axis make a single quad of four vertices, indexed row by row (idx = y *
        // 2 + x), with uv at the 0..1 corners.
        const int numMeshesX = 2;
        const int numMeshesY = 2;
        const int numVertices = numMeshesX * numMeshesY;

        Vector3[] vertices = new Vector3[numVertices];
        Vector2[] uv = new Vector2[numVertices];
        Vector2[] uv1 = new Vector2[numVertices];
        Vector2[] uv2 = new Vector2[numVertices];

        for (int y = 0; y < numMeshesY; y++)
        {
            for (int x = 0; x < numMeshesX; x++)
            {
                // Vertex
                int idx = y * numMeshesX + x;
                
                float xCoord = x / (numMeshesX - 1f);
                float yCoord = y / (numMeshesY - 1f);
                
                vertices[idx] = new Vector3(x * meshWidth / (numMeshesX - 1) * 0.1f, y * meshHeight / (numMeshesY - 1) * 0.1f, 0.0f) + offset;
				uv[idx] = new Vector3(xCoord, yCoord, 0.0f);
            }
        }

        // One quad needs two triangles of three indices each. With these constants they are 0,2,1
        // and 2,3,1.
        int[] triangles = new int[(numMeshesY - 1) * (numMeshesX - 1) * 6];

        int index = 0;
        for (int y = 0; y < numMeshesY - 1; y++)
        {
            for (int x = 0; x < numMeshesX - 1; x++)
            {
                // Triangle 1
                triangles[index++] = y * numMeshesX + x;
                triangles[index++] = (y + 1) * numMeshesX + x;
                triangles[index++] = y * numMeshesX + x + 1;

                // Triangle 2
                triangles[index++] = (y + 1) * numMeshesX + x;
                triangles[index++] = (y + 1) * numMeshesX + x + 1;
                triangles[index++] = y * numMeshesX + x + 1;
            }
        }
        
        // The arrays allocated for uv1 and uv2 above are replaced here by copies of uv, so both uv
        // channels hold the same corner coordinates.
        uv1 = uv.Clone() as Vector2[];
        uv2 = uv.Clone() as Vector2[];
        
        Mesh mesh = new Mesh();
        mesh.name = "plane" + meshWidth + "x" + meshHeight;
        mesh.vertices = vertices;
        mesh.uv = uv1;
        mesh.uv2 = uv2;
        mesh.triangles = triangles;
        // Normals are computed after the triangles are set, because they are derived from them.
        mesh.RecalculateNormals();

        return mesh;
	}
	
	/// <summary>
	/// Text no longer than textWidth comes back unchanged, with no newline. Otherwise each chunk is
	/// cut at its last space when that space is past index 0. The space stays at the start of the
	/// next chunk, and every line, including the last, ends in "\n". For example, "aaa bbb cc" at
	/// width 5 gives "aaa\n bbb\n cc\n".
	/// </summary>
	private static string Wrap(string text, int textWidth) 
    {
        if(text.Length <= textWidth)
            return text;

        List<string> bits = new List<string>();
        string bit = "";

        while(text.Length>0) 
		{
            if(text.Length >=textWidth) 
			{
                bit = text.Substring(0,textWidth);
                int lastSpace = bit.LastIndexOf(" ");
                if (lastSpace > 0)
                    bit = bit.Substring(0, lastSpace);
            } 
			else 
			{
                bit = text;
            }
            bits.Add(bit);
            text = text.Remove(0, bit.Length);
       }

        bit = "";
        foreach(string s in bits) 
		{
            bit = bit + s + "\n";
        }

        return bit;
	}

	/// <summary>
	/// Bilinear resampling; mode is fixed at 1, so the interpolating branch always runs. The source
	/// must be CPU-readable for GetPixel, and the output alpha is always 1.
	/// </summary>
	public static Texture2D ResizeTexture(Texture2D tex, int width, int height)
	{
		float ratioX; 
		float ratioY;
		float pixelX; 
		float pixelY;
		int yFloor; 
		int xFloor; 
		int xCeil; 
		int yCeil;
		int mode = 1;
		Texture2D result = new Texture2D(width, height);
		if (mode == 1)
		{
			Color topLeft; 
			Color topRight; 
			Color bottomLeft; 
			Color bottomRight;
			float xDist; 
			float yDist; 
			float blueBottom; 
			float blueTop; 
			float blueFinal;
			float redBottom; 
			float redTop; 
			float redFinal;
			float greenBottom; 
			float greenTop; 
			float greenFinal;
			Texture2D source = tex;
			// Each destination pixel x samples source position x * ratioX. For example, a source 2
			// wide and a target 4 wide give ratio 0.5, so x = 1 maps to 0.5 and averages source
			// pixels 0 and 1.
			ratioX = ((float)source.width) / ((float)width);
			ratioY = ((float)source.height) / ((float)height);
			
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					xFloor = (int)Mathf.Floor(x * ratioX);
					yFloor = (int)Mathf.Floor(y * ratioY);
					// On the last row or column the neighbour is clamped to the same pixel. In the
					// example above, x = 3 maps to 1.5, whose ceil of 2 is clamped to 1.
					xCeil = xFloor + 1;
					if (xCeil >= source.width)
					{
						xCeil = xFloor;
					}
					yCeil = yFloor + 1;
					if (yCeil >= source.height)
					{
						yCeil = yFloor;
					}
					xDist = (x * ratioX) - xFloor;
					yDist = (y * ratioY) - yFloor;
					pixelX = 1.0f - xDist;
					pixelY = 1.0f - yDist;
					topLeft = source.GetPixel(xFloor, yFloor);
					topRight = source.GetPixel(xCeil, yFloor);
					bottomLeft = source.GetPixel(xFloor, yCeil);
					bottomRight = source.GetPixel(xCeil, yCeil);
					// Blue
					blueBottom = (pixelX * topLeft.b) + (xDist * topRight.b);
					blueTop = (pixelX * bottomLeft.b) + (xDist * bottomRight.b);
					blueFinal = (pixelY * blueBottom) + (yDist * blueTop);
					// Green
					greenBottom = (pixelX * topLeft.g) + (xDist * topRight.g);
					greenTop = (pixelX * bottomLeft.g) + (xDist * bottomRight.g);
					greenFinal = (pixelY * greenBottom) + (yDist * greenTop);
					// Red
					redBottom = (pixelX * topLeft.r) + (xDist * topRight.r);
					redTop = (pixelX * bottomLeft.r) + (xDist * bottomRight.r);
					redFinal = (pixelY * redBottom) + (yDist * redTop);
					
					result.SetPixel(x, y, new Color(redFinal, greenFinal, blueFinal));
				}
			}
			// Apply uploads the pixels written with SetPixel to the texture.
			result.Apply();
		}
		return result;
	}
	
	public static string StripBOM(string input)
    {
		// Returns its argument as is.
		return input;
    }
	
	public static Camera GetCameraWithTag(string tag)
    {
        // Camera.allCameras lists only enabled cameras; the first one with a matching tag wins,
        // and null means none matched.
        foreach(Camera c in Camera.allCameras)
        {
            if(c.tag == tag)
            {
                return c;
            }
        }
        return null;
    }
	
	public static IEnumerator WaitForFrames(int waitFrames)
    {
        // Zero or a negative count ends at once; otherwise the coroutine resumes after that many
        // end-of-frame points.
        while (waitFrames > 0)
        {
            yield return new WaitForEndOfFrame();
            waitFrames--;
        }
    }

    public static IEnumerator WaitForSecondsRealTime(float waitSeconds)
    {
        // Uses unscaled real time, so the wait still ends when Time.timeScale is 0; it is checked
        // once per frame.
        float time = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - time < waitSeconds)
        {
            yield return null;
        }
    }

	public static float ScreenWorldWidth(Camera camera)
    {
        if (camera == null) 
		{
            Debug.LogWarning("Camera is null");
            return -1;
        }
            
        if (camera.orthographic)
		{
            // orthographicSize is half the visible height, so width = 2 * size * aspect; for
            // example, size 5 at 1920x1080 gives about 17.78.
            float cameraHeight = camera.orthographicSize;
            float aspect = (float)Screen.width / (float)Screen.height;

            return cameraHeight * 2 * aspect;
        }
        else
		{
            // -1 signals a null or perspective camera.
            return -1;
        }
    }


    public static Bounds CalculateObjectBounds(GameObject gameObject)
	{
		return CalculateObjectBounds(gameObject.GetComponentsInChildren<MeshRenderer>());
	}
	
	public static Bounds CalculateObjectBounds(MeshRenderer[] renderers)
	{
		// Starts from the first non-null renderer whose bounds are not all-zero. Starting from
		// that renderer's box, not an empty Bounds, keeps the world origin from being pulled into
		// the result.
		var result = new Bounds();
		
		var firstNotNull = 0;
		if(renderers != null && renderers.Length > 0)
		{
			for(int i=0; i<renderers.Length; i++)
			{
				if(renderers[i] != null && renderers[i].bounds != default(Bounds))
				{
					firstNotNull = i + 1;
					result = new Bounds(renderers[i].bounds.center, renderers[i].bounds.size);
					break;
				}
			}
		}
		
		// If no usable renderer was found, the result stays default and the zero Bounds is
		// returned. This check also keeps a null array from reaching the second loop.
		if(result != default(Bounds))
		{
			for(int i=firstNotNull; i<renderers.Length; i++)
			{
				if(renderers[i] != null)
				{
					result.Encapsulate(renderers[i].bounds);
				}
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Only box, sphere and capsule shapes are handled, and only their center and size, radius or
	/// height are copied. A collider of the same type already on dst is reused, and any other type
	/// logs an error and adds nothing.
	/// </summary>
	public static void CopyColliderToObject(Collider source, GameObject dst)
    {
        if (source is BoxCollider)
        {
            var dstCollider = GetOrAddComponent<BoxCollider>(dst);

            var srcCollider = (BoxCollider)source;

            dstCollider.center = srcCollider.center;
            dstCollider.size   = srcCollider.size;

            return;
        }

        if (source is SphereCollider)
        {
            var dstCollider = GetOrAddComponent<SphereCollider>(dst);

            var srcCollider = (SphereCollider)source;

            dstCollider.center = srcCollider.center;
            dstCollider.radius = srcCollider.radius;

            return;
        }

        if (source is CapsuleCollider)
        {
            var dstCollider = GetOrAddComponent<CapsuleCollider>(dst);

            var srcCollider = (CapsuleCollider)source;

            dstCollider.center = srcCollider.center;
            dstCollider.radius = srcCollider.radius;
            dstCollider.height = srcCollider.height;

            return;
        }

        Debug.LogError("Unsupported collider type");
    }
	
	public static float GetiOSVersion()
    {
        float result = -1.0f;
        // Only the first run of digits is read, so "iOS 17.2" yields 17. If there are no digits,
        // TryParse fails and sets result to 0, so the -1 starting value is never returned.
        float.TryParse(System.Text.RegularExpressions.Regex.Match(SystemInfo.operatingSystem, @"\d+").Value, out result);
        return result;
    }
}
