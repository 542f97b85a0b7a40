/*
 * Base for a puzzle board. A subclass passes the grid size and a set of scatter layouts to the
 * constructor, and the Shape rows are serialized. In play mode Awake registers each shape, builds
 * a grid, a matching grid of 2D centers and a flat row-major list. Every other member works on
 * that flat list, so nothing may be called before Awake.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public abstract class Puzzle : MonoBehaviour {
	public readonly int size;
	public Material material;
	
	[SerializeField]
	private Row[] _shapes;
	
	[SerializeField]
	private Texture2D _maskTexture;
	
	[SerializeField]
	private bool randomizeShapes = false;
	[SerializeField]
	private bool printShapeTransform = false;
	[SerializeField]
	private bool resolveShapes = false;
	
	private PuzzleRandomLayout[] randomLayouts;
	private Vector2[][] _centers;
	private Shape[][] _shapeGrid;
	private Shape[] _allShapes;

	public Puzzle(int size, PuzzleRandomLayout[] randomLayouts) {
		this.size = size;
		this.randomLayouts = randomLayouts;
	}
	
	public int count {
		get {
			return _allShapes.Length;
		}
	}
	
	public Texture2D maskTexture {
		get {
			return _maskTexture;
		}
	}
	
	public Shape[] shapes {
		get {
			return _allShapes;
		}
	}
	
	/// <summary>
	/// Same delegate for every shape; there is no getter, and shapes added after this call are not
	/// affected.
	/// </summary>
	public Shape.OnDragDelegate onShapeMove {
		set {
			for(int i=0;i<_allShapes.Length;i++) {
				_allShapes[i].onDragDelegate = value;
			}
		}
	}

	public Shape.OnPressDelegate onShapePress {
		set {
			for(int i=0;i<_allShapes.Length;i++) {
				_allShapes[i].onPressDelegate = value;
			}
		}
	}
	
	public Vector2[][] centers {
		get {
			return _centers;
		}
	}
	
	private void Awake () {
		// The component also runs in edit mode, but the grids and shape list are only built while
		// playing.
		if(Application.isPlaying) {
			// standalone shapes
			_shapeGrid = new Shape[_shapes.Length][];
			// standalone centers
			_centers = new Vector2[_shapeGrid.Length][];

			List<Shape> allShapes = new List<Shape>();

			for(int i=0;i<_shapeGrid.Length;i++) {
				_shapeGrid[i] = new Shape[_shapes[i].row.Length];
				_centers[i] = new Vector2[_shapes[i].row.Length];
				
				for(int j=0;j<_shapeGrid[i].Length;j++) {
					Shape shape = _shapes[i].row[j];
					shape.renderer.sharedMaterial = material;
					// The material is assigned before init, and each shape gets its row and
					// column.
					shape.init(i, j);
					Vector3 c = shape.renderer.bounds.center;
					// Renderer bounds are in world space. The center keeps x and z and drops the
					// height, y.
					_centers[i][j] = new Vector2(c.x, c.z);
					_shapeGrid[i][j] = shape;
					// Row-major order. This index is the one the random layouts are matched
					// against.
					allShapes.Add(shape);
				}
			}
			
			_allShapes = allShapes.ToArray();
		}
	}
	
	public void setShapesEnabled(bool enabled) {
		for(int i=0;i<_allShapes.Length;i++) {
			_allShapes[i].col.enabled = enabled;
		}
	}
	
	public void clear() {
		for(int i=0;i<_allShapes.Length;i++) {
			_allShapes[i].clear();
		}
	}

	public void randomizeShapesPosition() {
		// The upper bound is exclusive, so any layout can be chosen. An empty layout array makes
		// the next line throw.
		int i = Random.Range(0, randomLayouts.Length);
		
		PuzzleRandomLayout layout = randomLayouts[i];
		
		for(i=0;i<_allShapes.Length;i++) {
			_allShapes[i].locked = false;

			// With nine shapes and nine positions every shape is unlocked and placed. Rotations
			// need at least as many entries as positions.
			if(i >= layout.posotions.Length) {
				break;
			}

			// Local coordinates, relative to each shape's parent.
			_allShapes[i].t.localPosition = layout.posotions[i];
			_allShapes[i].t.localRotation = layout.rotations[i];
		}
	}
	
	/// <summary>
	/// Wrapper, because Unity's serializer cannot store jagged arrays directly.
	/// </summary>
	[System.Serializable]
	public class Row {
		public Shape[] row;
	}
}
