// The start: does the engine's part of starting the game (loads the first scene, runs frames) and
// takes a player's input as typed commands, delivered as NGUI's UICamera delivers touches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	public const float FRAME = 1 / 30f;
	const string USAGE = "commands: click NAME | drag NAME X Z | key escape | wait SECONDS | show";

	public static void Main(string[] args)
	{
		Start();
		string line;
		while (!Engine.quit && (line = Console.In.ReadLine()) != null) {
			string reply = Run(line);
			if (reply.Length > 0) Console.Write(reply);
		}
	}

	/// <summary>Registers the scenes and loads the first one, as the player does at launch.</summary>
	public static void Start()
	{
		Scenes.Register();
		Engine.LoadScene(Scenes.FIRST);
	}

	/// <summary>Runs one typed command and returns what it prints.</summary>
	public static string Run(string line)
	{
		string[] p = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0 || p[0].StartsWith("#")) return "";
		float x, z;
		try {
			switch (p[0]) {
			case "click":
				if (p.Length == 2) return Click(p[1]);
				break;
			case "drag":
				if (p.Length == 4 && number(p[2], out x) && number(p[3], out z)) return Drag(p[1], x, z);
				break;
			case "key":
				if (p.Length == 2 && p[1] == "escape") {
					Engine.KeyUp(KeyCode.Escape);
					Wait(FRAME);
					return "";
				}
				break;
			case "wait":
				if (p.Length == 2 && number(p[1], out x)) {
					Wait(x);
					return "";
				}
				break;
			case "show":
				if (p.Length == 1) return Show();
				break;
			}
		} catch (ArgumentException e) {
			return e.Message + "\n";
		}
		return USAGE + "\n";
	}

	static bool number(string s, out float value)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	public static void Wait(float seconds)
	{
		for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FRAME)); i < n && !Engine.quit; i++) {
			Engine.Frame(FRAME);
		}
	}

	// ---------------------------
	// touches
	// ---------------------------

	/// <summary>The enabled camera of highest depth that draws the layer.</summary>
	static Camera cameraFor(int layer)
	{
		Camera best = null;
		foreach (GameObject o in Engine.sceneObjects) {
			Camera c = o.GetComponent<Camera>();
			if (c != null && c.enabled && o.activeInHierarchy && (c.cullingMask & (1 << layer)) != 0 && (best == null || c.depth > best.depth)) best = c;
		}
		return best;
	}

	/// <summary>The point's place on the screen, or null when the camera does not see it.</summary>
	static Vector3? onScreen(Camera cam, Vector3 world)
	{
		Vector3 p = cam.WorldToScreenPoint(world);
		if (p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height || p.z < cam.nearClipPlane || p.z > cam.farClipPlane) return null;
		return p;
	}

	static GameObject find(string name)
	{
		GameObject found = null;
		foreach (GameObject o in Engine.sceneObjects) {
			if (o.name == name && o.activeInHierarchy && o.GetComponent<Collider>() != null) {
				found = o;
				if (screenPoint(o).HasValue) return o;
			}
		}
		if (found == null) throw new ArgumentException("nothing named " + name + " can be tapped");
		throw new ArgumentException(name + " is not on the screen");
	}

	static Vector3? screenPoint(GameObject go)
	{
		Camera cam = cameraFor(go.layer);
		Collider c = go.GetComponent<Collider>();
		if (cam == null || c == null) return null;
		return onScreen(cam, c.bounds.center);
	}

	/// <summary>The object a touch at the point reaches: the first enabled collider the camera's ray hits.</summary>
	static GameObject touch(Camera cam, Vector3 point)
	{
		UICamera.currentCamera = cam;
		UICamera.currentTouch.delta = (Vector2)point - UICamera.currentTouch.pos;
		UICamera.currentTouch.pos = point;
		RaycastHit hit;
		Ray ray = cam.ScreenPointToRay(point);
		if (Physics.Raycast(ray, out hit, cam.farClipPlane - cam.nearClipPlane, cam.cullingMask)) return hit.collider.gameObject;
		return null;
	}

	static string hitNote(string name, GameObject hit)
	{
		if (hit == null) return "the tap reached nothing\n";
		return hit.name == name ? "" : "the tap reached " + hit.name + "\n";
	}

	public static string Click(string name)
	{
		GameObject go = find(name);
		Camera cam = cameraFor(go.layer);
		Vector3 point = screenPoint(go).Value;
		GameObject hit = touch(cam, point);
		if (hit != null) {
			hit.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			Engine.Frame(FRAME);
			UICamera.currentCamera = cam;
			if (hit != null) hit.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (hit != null) hit.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		Engine.Frame(FRAME);
		return hitNote(name, hit);
	}

	/// <summary>Presses the object, drags the touch to board point (x, z) and releases it there.</summary>
	public static string Drag(string name, float x, float z)
	{
		GameObject go = find(name);
		Camera cam = cameraFor(go.layer);
		Vector3 from = screenPoint(go).Value;
		Transform world = boardRoot();
		Vector3 target = world == null ? new Vector3(x, 0, z) : world.TransformPoint(new Vector3(x, 0, z));
		GameObject hit = touch(cam, from);
		if (hit != null) {
			hit.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			Engine.Frame(FRAME);
			const int STEPS = 10;
			for (int i = 1; i <= STEPS && hit != null; i++) {
				// The main camera moves with the board's lean, so the target point is found each step.
				Vector3 to = cam.WorldToScreenPoint(target);
				touch(cam, Vector3.Lerp(from, to, i / (float)STEPS));
				hit.SendMessage("OnDrag", UICamera.currentTouch.delta, SendMessageOptions.DontRequireReceiver);
				Engine.Frame(FRAME);
			}
			UICamera.currentCamera = cam;
			if (hit != null) hit.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		Engine.Frame(FRAME);
		return hitNote(name, hit);
	}

	/// <summary>Where board points are measured from: the 3D world of the game scene.</summary>
	static Transform boardRoot()
	{
		foreach (GameObject o in Engine.sceneObjects) {
			if (o.name == "World" && o.GetComponent<Transform>().position == Scenes.WORLD) return o.transform;
		}
		return null;
	}

	// ---------------------------
	// the screen
	// ---------------------------

	/// <summary>Every visible panel and dialog with its labels and sprites, the pieces of a game, and the sounds playing.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat(CultureInfo.InvariantCulture, "-- at {0:0.0} s --\n", Time.time);
		Camera ui = cameraFor(Scenes.UI_LAYER);
		string printed = null;
		foreach (GameObject o in Engine.sceneObjects) {
			if (o.transform.parent == null) showTree(o, ui, sb, 0, null, ref printed);
		}
		showPieces(sb);
		List<string> sounds = new List<string>();
		foreach (GameObject o in Engine.sceneObjects) {
			AudioSource s = o.GetComponent<AudioSource>();
			if (s != null && s.isPlaying && s.volume > 0) sounds.Add(o.name);
		}
		if (sounds.Count > 0) sb.Append("sounds playing: " + string.Join(", ", sounds) + "\n");
		return sb.ToString();
	}

	static bool seen(Camera cam, UIWidget w)
	{
		if (cam == null || !w.enabled || w.finalAlpha < 0.01f || w is UILabel && ((UILabel)w).text.Length == 0) return false;
		if (!onScreen(cam, w.transform.position).HasValue) return false;
		UIPanel panel = w.panel;
		if (panel != null && panel.clipSize != Vector2.zero) {
			Vector3[] c = panel.worldCorners;
			Vector3 q = w.transform.position;
			if (q.x < c[0].x || q.x > c[2].x || q.y < c[0].y || q.y > c[2].y) return false;
		}
		return true;
	}

	static void showTree(GameObject go, Camera ui, StringBuilder sb, int depth, string heading, ref string printed)
	{
		if (!go.activeInHierarchy || go.layer != Scenes.UI_LAYER) return;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (go.transform.parent == null || panel != null && go.GetComponent<UIScrollView>() == null) {
			heading = (go.GetComponent<Dialog>() != null || go.GetComponent<LevelChangeDialog>() != null ? "dialog " : "panel ") + go.name;
			depth = 0;
		}
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null && seen(ui, w)) {
			if (heading != printed) sb.Append(heading + "\n");
			printed = heading;
			sb.Append(new string(' ', 2 + 2 * depth)).Append(describe(go, w)).Append("\n");
			depth++;
		}
		foreach (Transform child in go.transform) {
			showTree(child.gameObject, ui, sb, depth, heading, ref printed);
		}
	}

	static string describe(GameObject go, UIWidget w)
	{
		StringBuilder sb = new StringBuilder(go.name + ":");
		UISprite s = w as UISprite;
		UILabel l = w as UILabel;
		if (s != null) sb.Append(" [" + s.spriteName + "]");
		if (l != null) sb.Append(" \"" + l.text + "\"");
		UIToggle t = go.GetComponent<UIToggle>();
		if (t != null) sb.Append(t.value ? " checked" : " unchecked");
		Color32 c = w.color;
		if (c.r != 255 || c.g != 255 || c.b != 255) sb.AppendFormat(" colour #{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
		if (w.finalAlpha < 0.99f) sb.AppendFormat(CultureInfo.InvariantCulture, " alpha {0:0.00}", w.finalAlpha);
		if (s != null && s.fillAmount < 1) sb.AppendFormat(CultureInfo.InvariantCulture, " filled {0:0.00}", s.fillAmount);
		Collider col = go.GetComponent<Collider>();
		if (col != null && col.enabled) sb.Append(" (tap)");
		return sb.ToString();
	}

	static void showPieces(StringBuilder sb)
	{
		foreach (GameObject o in Engine.sceneObjects) {
			Board board = o.GetComponent<Board>();
			if (board == null || !o.activeInHierarchy || board.puzzle == null) continue;
			Transform world = boardRoot();
			Shape[] shapes = board.puzzle.shapes;
			Vector2[][] centers = board.puzzle.centers;
			sb.Append("board " + board.puzzle.size + "x" + board.puzzle.size + ", " + board.notPlacedShapesCount + " pieces to place, " + board.missedShapes + " missed\n");
			foreach (Plane2D plane in o.GetComponentsInChildren<Plane2D>()) {
				Texture t = plane.material.mainTexture;
				string picture = t == null ? "" : t.name.Length == 0 || t.name.StartsWith("(") ? "picture" + t.name : t.name;
				if (plane.isVisible() && t != null) sb.AppendFormat(CultureInfo.InvariantCulture, "  {0}: {1}, alpha {2:0.00}\n", plane.name, picture, plane.alpha);
			}
			foreach (Shape s in shapes) {
				Vector3 at = world.InverseTransformPoint(s.t.position);
				Vector2 slot = centers[s.row][s.column];
				Vector3 slotAt = world.InverseTransformPoint(new Vector3(slot.x, 0, slot.y));
				sb.AppendFormat(CultureInfo.InvariantCulture, "  {0}: at {1:0.00} {2:0.00}, slot {3:0.00} {4:0.00}{5}\n", s.name, at.x, at.z, slotAt.x, slotAt.z, s.locked ? ", locked" : "");
			}
		}
	}
}
