/*
 * Builds a hex-grid map of crashHex cells and gives it the scene objects, lookups and
 * serialization the game uses. CreateSprites needs the root passed to the constructor, because it
 * places one instantiated prefab per hex under that root and stores the prefab's nodes on the hex.
 * The up and down lookups follow each hex's stored keys, and the neighbour filter uses the per-hex
 * wall bits. The map can also return its playable hexes shuffled, or its state as JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class crashMap : Map {
	GameObject root;

	public crashMap(int w,int h,Orientation o,GameObject r) : base(w,h,o) {
		root = r;
	}

	public override Hex CreateHex(int q,int r) {
		return new crashHex(q,r);
	}

	public Vector2 HexSize() {
		return layout.BoundingBox().size;
	}

	public void CreateSprites(GameController controller) {
		Rect bounds = layout.BoundingBox();
		Sprite s = Resources.Load<Sprite>("tiles/tile1-clear");

		for(int i = 0; i < getHexesKeys().Count; i++) {
			crashHex h = (crashHex)getHexAtIndex(i);
			Vector2 pos = layout.hex2Pixel(h);
			GameObject proto = GameObject.Instantiate(controller.hexPrefab,root.transform, false);
			proto.transform.localPosition = new Vector3(pos.x,pos.y,0);
			hexPrefabController c = proto.GetComponent<hexPrefabController>();
			h.ShapeNode = c.hexNode;
			h.ShapeSelectedNode = c.hexSelNode;
			SpriteRenderer spriteData = h.ShapeNode.GetComponent<SpriteRenderer>();
			spriteData.sprite = s;
			// Scales the sprite so its width is 1.05 times the hex cell width. For example, a cell
			// width of 100 and a sprite width of 50 give a scale of 2.1.
			float scale = 1.05f*bounds.width/spriteData.size.x;
			//change scale X and Y
			h.ShapeNode.transform.localScale = new Vector3(scale,scale,1);
			h.ShapeSelectedNode.transform.localScale = new Vector3(scale,scale,1);
			h.ColorContainerNode = c.colorContainerNode;
			h.ColorContainerNode.transform.localScale = new Vector3(scale*1.6f,scale*1.6f,1);
			h.controller = controller;
			h.ScoreMesh = c.scoreNode;
			// A sorting order of 1000 draws the score mesh above renderers with a lower order.
			h.ScoreMesh.GetComponent<MeshRenderer> ().sortingOrder = 1000;
			h.JoinNode = c.joinNode;
			h.JoinNode.transform.localScale = h.ColorContainerNode.transform.localScale;
		}
	}

	public crashHex DirectHexBelow(crashHex h) {
		string belowKey = h.BottomHexKey;
		if(hexes.ContainsKey(belowKey)) {
			return (crashHex)hexes[belowKey];
		}
		return null;
	}

	/// <summary>
	/// Unlike DirectHexBelow, this recurses past disabled hexes until it reaches an enabled one. It
	/// returns null once a key is missing from the map.
	/// </summary>
	public crashHex HexBelow(crashHex h) {
		string belowKey = h.BottomHexKey;
		if(hexes.ContainsKey(belowKey)) {
			crashHex q = (crashHex)hexes[belowKey];
			if (q.Enabled) {
				return q;
			} else {
				return HexBelow (q);
			}
		}
		return null;
	}

	public crashHex DirectHexUp(crashHex h) {
		string upKey = h.UpHexKey;
		if(hexes.ContainsKey(upKey)) {
			return (crashHex)hexes[upKey];
		}
		return null;
	}

	public crashHex HexUp(crashHex h) {
		string upKey = h.UpHexKey;
		if(hexes.ContainsKey(upKey)) {
			crashHex q = (crashHex)hexes[upKey];
			if (q.Enabled) {
				return q;
			} else {
				return HexUp (q);
			}
		}

		return null;
	}

	/// <summary>
	/// Returns true when no wall blocks h1 toward h2. Walls holds one bit per direction; direction
	/// 3 gives bit 8, so Walls = 9 blocks it. A direction of -1 (h2 not found as a neighbour)
	/// counts as open.
	/// </summary>
	public bool WallCheck(crashHex h1, crashHex h2) {
		bool wallCheck = true;
		if(h1.Walls > 0) {
			int direction = h1.DirectionOfHex(h2);
			if(direction != -1) {
				int bitfield = (int)Mathf.Pow(2,direction);
				if((h1.Walls & bitfield) == bitfield) {
					wallCheck = false;
				}
			}
		}
		return wallCheck;
	}

	public List<crashHex> neighboursWallsFiltered(crashHex h) {
		List<crashHex> neighbours = new List<crashHex>(6);
		for (var i = 0; i < 6; ++i)
		{
			Hex nH = h.neighbor (i);
			if(this.hexes.ContainsKey (nH.Key ())) {
				crashHex q = (crashHex)hexes [nH.Key ()];
				// A wall recorded on either of the two hexes blocks the link.
				if (WallCheck (h, q) && WallCheck (q, h)) {
					neighbours.Add (q);
				}
			}
		}
		return neighbours;
	}

	public List<crashHex> randomizedPlayableHexes() {
		List<crashHex> hexesList = new List<crashHex>();
		foreach(crashHex h in this.hexes.Values) {
			if(h.isPlayable) {
				hexesList.Add(h);
			}
		}

		//randomize the list
		for (int i = 0; i < hexesList.Count; ++i) {
			crashHex h = hexesList [i];
			// Swaps position i with an index drawn from RandomManager over the whole list, not
			// only the positions after i.
			int swapIndex = RandomManager.Instance.Range (0, hexesList.Count);
			hexesList [i] = hexesList [swapIndex];
			hexesList [swapIndex] = h;
		}

		return hexesList;
	}

	public JSONObject GetState() {
		JSONObject map = new JSONObject (JSONObject.Type.OBJECT);
		foreach(crashHex h in this.hexes.Values) {
			// Each hex's state is stored under its own key.
			map.AddField (h.Key (), h.GetState ());
		}

		return map;
	}
}
