/*
 * Defines the 3x3 puzzle, which only passes size 3 and a fixed table of scatter layouts to
 * Puzzle's constructor. randomizeShapesPosition picks one of these layouts at random and moves
 * each shape into it. All shape setup comes from Puzzle.Awake.
 */
using UnityEngine;

/// <summary>
/// Unity runs this constructor when it creates the component, so each instance builds its own new
/// layout arrays.
/// </summary>
public class Puzzle3x3 : Puzzle {
	/// <summary>
	/// Ten layouts, each pairing nine local positions with nine raw x, y, z, w rotations. Entry k
	/// applies to the k-th shape of the row-major list built in Puzzle.Awake. If the serialized
	/// rows hold three shapes each, entry 4 lands on row 1, column 1 (1×3+1). Reordering the
	/// serialized shapes or these entries changes which shape lands where. Another layout can be
	/// appended without other changes, because the random pick ranges over the array length.
	/// </summary>
	public Puzzle3x3() : base(3, new PuzzleRandomLayout[] {
		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(-6.105f, 0.284f, -2.98f),
				new Vector3(2.57f, 0.151f, -0.607f),
				new Vector3(-6.925f, 0.053f, -3.058f),
				new Vector3(-6.661f, 0.349f, 1.341f),
				new Vector3(2.548f, 0.174f, 0.531f),
				new Vector3(2.396f, 0.147f, -2.768f),
				new Vector3(3.392f, 0.054f, -1.982f),
				new Vector3(-7.567f, 0.434f, -0.374f),
				new Vector3(-5.984f, 0.239f, -1.182f)
			},
			new Quaternion[] {
				new Quaternion(0.732f, -0.05f, 0.038f, -0.678f),
				new Quaternion(0.682f, 0.002f, 0.001f, -0.731f),
				new Quaternion(0.707f, 0.002f, 0.002f, -0.707f),
				new Quaternion(0.688f, -0.089f, 0.041f, -0.719f),
				new Quaternion(0.682f, 0f, 0f, -0.732f),
				new Quaternion(0.719f, 0.013f, -0.019f, -0.695f),
				new Quaternion(0.707f, 0.001f, 0f, -0.707f),
				new Quaternion(0.705f, -0.082f, 0.079f, -0.7f),
				new Quaternion(0.716f, -0.089f, 0.032f, -0.691f)
			}
		),
		
		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(-7.481f, 0.021f, -0.365f),
				new Vector3(-6.615f, 0.021f, 1.387f),
				new Vector3(3.387f, -0.048f, -1.982f),
				new Vector3(2.853f, -0.048f, 1.234f),
				new Vector3(-6.918f, -0.047f, -3.056f),
				new Vector3(2.44f, 0.057f, -2.938f),
				new Vector3(-6.048f, 0.141f, -1.224f),
				new Vector3(2.82f, 0.058f, -0.78f),
				new Vector3(-5.972f, 0.058f, -3.631f)
			},
			new Quaternion[] {
				new Quaternion(0.688f, -0.028f, -0.014f, -0.725f),
				new Quaternion(0.69f, -0.003f, 0.013f, -0.724f),
				new Quaternion(0.707f, -0.012f, -0.012f, -0.707f),
				new Quaternion(0.707f, -0.009f, -0.01f, -0.707f),
				new Quaternion(0.707f, -0.006f, -0.006f, -0.707f),
				new Quaternion(0.707f, 0f, -0.003f, -0.707f),
				new Quaternion(0.691f, -0.009f, 0.009f, -0.723f),
				new Quaternion(0.706f, 0.014f, 0.011f, -0.708f),
				new Quaternion(0.707f, 0.001f, 0.002f, -0.707f)
			}
		),
		
		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(-6.1f, 0.203f, -3.094f),
				new Vector3(-6.581f, 0.127f, 1.374f),
				new Vector3(2.426f, 0.156f, -2.953f),
				new Vector3(2.854f, 0.053f, 1.238f),
				new Vector3(3.392f, 0.053f, -1.98f),
				new Vector3(-6.923f, 0.053f, -3.054f),
				new Vector3(2.806f, 0.221f, -0.76f),
				new Vector3(-6.058f, 0.144f, -1.209f),
				new Vector3(-7.464f, 0.053f, -0.367f)
			},
			new Quaternion[] {
				new Quaternion(0.728f, -0.017f, 0.019f, -0.685f),
				new Quaternion(0.682f, -0.003f, -0.002f, -0.732f),
				new Quaternion(0.708f, 0.006f, 0.002f, -0.707f),
				new Quaternion(0.707f, 0f, 0f, -0.707f),
				new Quaternion(0.707f, 0.001f, 0.001f, -0.707f),
				new Quaternion(0.707f, 0f, 0f, -0.707f),
				new Quaternion(0.69f, -0.001f, -0.001f, -0.723f),
				new Quaternion(0.704f, -0.022f, 0.016f, -0.709f),
				new Quaternion(0.707f, -0.004f, -0.004f, -0.707f)
			}
		),

		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(-6.216f,0.263f,-0.871f),
				new Vector3(-6.586f,0.051f,1.38f),
				new Vector3(2.42f,0.158f,-0.461f),
				new Vector3(2.851f,0.235f,-2.163f),
				new Vector3(2.429f,0.052f,-2.961f),
				new Vector3(-6.083f,0.053f,-3.098f),
				new Vector3(-6.938f,0.158f,-3.115f),
				new Vector3(2.849f,0.053f,1.24f),
				new Vector3(-7.458f,0.121f,-0.341f)
			},
			new Quaternion[] {
				new Quaternion(0.707f, 0.008f, 0.008f, -0.707f),
				new Quaternion(0.707f, 0.004f, 0.004f, -0.707f),
				new Quaternion(0.707f, 0.002f, 0.002f, -0.707f),
				new Quaternion(0.732f, -0.002f, -0.001f, -0.682f),
				new Quaternion(0.707f, 0.002f, 0.003f, -0.707f),
				new Quaternion(0.707f, 0.002f, 0.002f, -0.707f),
				new Quaternion(0.707f, 0.002f, 0.002f, -0.707f),
				new Quaternion(0.707f, 0.001f, 0.001f, -0.707f),
				new Quaternion(0.725f, -0.004f, -0.004f, -0.689f)
			}
		),
		
		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(-6.014f,0.215f,-0.789f),
				new Vector3(-6.646f,0.051f,1.446f),
				new Vector3(2.842f,0.158f,-1.851f),
				new Vector3(2.423f,0.053f,-0.455f),
				new Vector3(-6.9f,0.053f,-3.161f),
				new Vector3(-7.471f,0.386f,-0.289f),
				new Vector3(2.852f,0.123f,1.231f),
				new Vector3(3.124f,0.053f,-3.152f),
				new Vector3(-6.003f,0.235f,-3.129f)
			},
			new Quaternion[] {
				new Quaternion(0.706f, -0.087f, 0.025f, -0.702f),
				new Quaternion(0.706f, -0.022f, -0.021f, -0.708f),
				new Quaternion(0.707f, 0f, 0f, -0.707f),
				new Quaternion(0.707f, 0f, 0f, -0.707f),
				new Quaternion(0.707f, 0.001f, 0.001f, -0.707f),
				new Quaternion(0.706f, -0.096f, 0.08f, -0.697f),
				new Quaternion(0.688f, 0.001f, 0.001f, -0.725f),
				new Quaternion(0.707f, 0f, 0f, -0.707f),
				new Quaternion(0.725f, -0.086f, 0.023f, -0.683f)
			}
		),
		
		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(-5.981f,0.052f,-0.748f),
				new Vector3(-6.61f,0.106f,1.512f),
				new Vector3(-6.921f,0.111f,-3.17f),
				new Vector3(2.841f,0.053f,1.246f),
				new Vector3(2.805f,0.22f,-0.619f),
				new Vector3(2.832f,0.052f,-1.859f),
				new Vector3(3.119f,0.158f,-3.129f),
				new Vector3(-6.719f,0.32f,-0.406f),
				new Vector3(-7.008f,0.234f,-2.717f)
			},
			new Quaternion[] {
				new Quaternion(0.707f, -0.001f, 0f, -0.707f),
				new Quaternion(0.69f, 0.019f, 0.013f, -0.723f),
				new Quaternion(0.72f, 0.005f, -0.001f, -0.694f),
				new Quaternion(0.707f, -0.005f, -0.005f, -0.707f),
				new Quaternion(0.694f, -0.001f, -0.001f, -0.72f),
				new Quaternion(0.707f, -0.005f, -0.006f, -0.707f),
				new Quaternion(0.707f, -0.004f, -0.004f, -0.707f),
				new Quaternion(0.683f, 0.002f, -0.005f, -0.731f),
				new Quaternion(0.719f, 0.011f, 0.007f, -0.695f)
			}
		),

		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(-6.207f, 0.157f, -3.294f),
				new Vector3(-6.773f, 0.247f, -1.621f),
				new Vector3(-6.717f, 0.123f, -0.317f),
				new Vector3(3.116f, 0.053f, -3.133f),
				new Vector3(2.845f, 0.123f, 1.24f),
				new Vector3(2.763f, 0.157f, -1.903f),
				new Vector3(-6.595f, 0.051f, 1.554f),
				new Vector3(2.805f, 0.052f, -0.619f),
				new Vector3(-6.916f, 0.051f, -3.189f)
			},
			new Quaternion[] {
				new Quaternion(0.707f, -0.016f, -0.016f, -0.707f),
				new Quaternion(0.7f, 0.006f, -0.006f, -0.714f),
				new Quaternion(0.725f, 0.005f, 0.005f, -0.688f),
				new Quaternion(0.707f, 0f, 0f, -0.707f),
				new Quaternion(0.692f, 0.001f, 0.001f, -0.721f),
				new Quaternion(0.707f, 0.007f, 0.007f, -0.707f),
				new Quaternion(0.708f, 0.002f, 0.002f, -0.707f),
				new Quaternion(0.708f, 0f, -0.001f, -0.707f),
				new Quaternion(0.707f, 0.001f, 0f, -0.707f)
			}
		),
		
		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(3.117f, 0.052f, -3.132f),
				new Vector3(-6.759f, 0.053f, -1.625f),
				new Vector3(2.844f, 0.051f, 1.244f),
				new Vector3(-6.695f, 0.301f, -2.338f),
				new Vector3(-6.717f, 0.14f, -0.303f),
				new Vector3(-6.916f, 0.121f, -3.178f),
				new Vector3(3.105f, 0.228f, -1.026f),
				new Vector3(-6.603f, 0.143f, 1.562f),
				new Vector3(2.758f, 0.157f, -1.898f)
			},
			new Quaternion[] {
				new Quaternion(0.707f, 0.001f, 0.001f, -0.707f),
				new Quaternion(0.707f, -0.001f, -0.001f, -0.707f),
				new Quaternion(0.707f, 0f, 0f, -0.708f),
				new Quaternion(0.736f, -0.001f, 0.001f, -0.677f),
				new Quaternion(0.689f, 0.001f, 0f, -0.725f),
				new Quaternion(0.729f, 0.005f, 0.006f, -0.684f),
				new Quaternion(0.689f, 0f, -0.001f, -0.725f),
				new Quaternion(0.677f, -0.001f, 0.001f, -0.736f),
				new Quaternion(0.688f, 0.005f, -0.003f, -0.726f)
			}
		),
		
		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(3.116f, 0.052f, -3.136f),
				new Vector3(-6.71f, 0.158f, -2.366f),
				new Vector3(2.845f, 0.053f, 1.243f),
				new Vector3(-6.758f, 0.053f, -1.624f),
				new Vector3(-6.766f, 0.187f, -0.335f),
				new Vector3(-6.651f, 0.221f, -3.621f),
				new Vector3(2.73f, 0.262f, -1.884f),
				new Vector3(-6.619f, 0.142f, 1.555f),
				new Vector3(3.083f, 0.157f, -1.031f)
			},
			new Quaternion[] {
				new Quaternion(0.707f, 0.002f, 0.002f, -0.707f),
				new Quaternion(0.709f, 0.006f, 0.005f, -0.706f),
				new Quaternion(0.707f, 0f, 0f, -0.707f),
				new Quaternion(0.707f, 0.001f, 0.001f, -0.707f),
				new Quaternion(0.679f, -0.009f, -0.012f, -0.734f),
				new Quaternion(0.759f, 0f, 0.001f, -0.651f),
				new Quaternion(0.708f, -0.007f, -0.007f, -0.706f),
				new Quaternion(0.676f, 0f, 0f, -0.737f),
				new Quaternion(0.707f, -0.001f, 0f, -0.707f)
			}
		),
		
		new PuzzleRandomLayout(
			new Vector3[] {
				new Vector3(3.078f, 0.217f, -1.031f),
				new Vector3(3.112f, 0.053f, -3.148f),
				new Vector3(2.847f, 0.051f, 1.241f),
				new Vector3(-6.757f, 0.271f, -1.271f),
				new Vector3(2.726f, 0.145f, -1.898f),
				new Vector3(-6.636f, 0.124f, 1.55f),
				new Vector3(-6.692f, 0.052f, -2.374f),
				new Vector3(-6.619f, 0.158f, -3.667f),
				new Vector3(-6.755f, 0.12f, -0.326f)
			},
			new Quaternion[] {
				new Quaternion(0.692f, -0.003f, -0.004f, -0.722f),
				new Quaternion(0.707f, -0.001f, -0.001f, -0.707f),
				new Quaternion(0.707f, 0.001f, 0.001f, -0.708f),
				new Quaternion(0.689f, 0.026f, 0.028f, -0.723f),
				new Quaternion(0.688f, -0.004f, -0.005f, -0.726f),
				new Quaternion(0.684f, 0.002f, 0.002f, -0.73f),
				new Quaternion(0.707f, 0.002f, 0.003f, -0.707f),
				new Quaternion(0.727f, 0.007f, 0.009f, -0.686f),
				new Quaternion(0.69f, 0.003f, 0.004f, -0.724f)
			}
		)
	}) {}
}
