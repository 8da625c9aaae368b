/*
 * After each camera render, covers the screen with a quad whose shader writes only alpha, setting
 * it to one.
 */
using UnityEngine;

public class PostRenderTest : MonoBehaviour
{
	Material mat;

	void OnPostRender()
	{
		// Create shader?
		if (!mat)
		{
			string shader="Shader \"Hidden/SetAlpha\" {SubShader { Pass { ZTest Always Cull Off ZWrite Off ColorMask A Color (1,1,1,1) }}}";
			mat = new Material(shader);
		}
		GL.PushMatrix();
		// Ortho coordinates run 0 to 1, so the quad spans the whole view.
		GL.LoadOrtho();
		for (int pass = 0; pass < mat.passCount; ++pass)
		{
			mat.SetPass (pass);
			GL.Begin(GL.QUADS);
			GL.Vertex3(0,0,0.1f);
			GL.Vertex3(1,0,0.1f);
			GL.Vertex3(1,1,0.1f);
			GL.Vertex3(0,1,0.1f);
			GL.End();
		}
		GL.PopMatrix();
	}
}
