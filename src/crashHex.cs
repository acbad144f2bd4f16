/*
 * Models one hexagonal board tile: a content piece (plain, diamond, dynamite, junk, timer, broom,
 * colorizer or rock), a color, a depth shown through the tile sprite, and overlays for ice, king
 * size, walls, spinner and selection. Content setters write their field and then assign State,
 * whose setter calls RefreshState. RefreshState destroys the one representation object and
 * instantiates the matching prefab from controller under colorContainerNode, keeping its
 * crashHexHandler in currentStateHandler for later color, select and removal calls.
 * RecalculateState derives the state from the raw fields by a fixed priority, so code that writes
 * fields directly calls it afterwards. controller, shapeNode and colorContainerNode must be set
 * before any setter that builds visuals.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class crashHex : Hex {
	public static class crashHexWall { public const int crashHexWallNo = 0; }
	/// <summary>
	/// The full set of content states. RecalculateState only produces Normal, Diamond, Dynamite,
	/// Junk, Timer, Broomed, Colorized and Rock. Null comes from Clear and from Rock reaching zero.
	/// Undefined is the constructor's value.
	/// </summary>
	public enum crashHexState {
		crashHexStateUndefined = 0,
		crashHexStateNull,
		crashHexStateNormal,
		crashHexStateRock,
		crashHexStateDiamond,
		crashHexStateTimer,
		crashHexStateJunk,
		crashHexStateDynamite,
		crashHexStateBroomed,
		crashHexStateColorized
	};
	
	
	public enum crashHexSteadyState {
		crashHexStateDisabled = 0,
			crashHexStateNormal,
			crashHexStateRock,
			crashHexStateTrap,
			crashHexStateKing
	};
	
	/// <summary>
	/// The integer value of a color is saved by GetState and also picks the star texture
	/// "stars/star" + value in ShowStars. SetNewColor draws from 1 upward, starting at Blue.
	/// Undefined makes the Color setter hide the handler, and Diamond tiles are forced to ColorAll.
	/// </summary>
	public enum crashHexColor {
		crashHexColorUndefined = 0,
		crashHexColorBlue,
		crashHexColorGreen,
		crashHexColorRed,
		crashHexColorPurple,
		crashHexColorYellow,
		crashHexColorAll,
		crashHexColorNull
	};
	
	
	/// <summary>
	/// PlayBubleRemoveAnimation reacts only to Diamond, DragonDiamond, Dynamite and Peak5. Every
	/// other reason gets just the handler removal and the score.
	/// </summary>
	public enum removeHexReason {
		removeReasonMain = 0,
			removeReasonDiamond,
			removeReasonDynamite,
			removeReasonJunk,
			removeReasonRock,
			removeReasonFrozen,
			removeReasonPowerUp,
			removeReasonPeak5,
			removeReasonDragonDiamond
	}
	
	/// <summary>
	/// Indexed by the depth a tile had before ShowStars lowers it. The empty entry at depth 0 means
	/// no particles and no clear sound, and depth must stay within 0..4 to index this table.
	/// </summary>
	static private string[] removeAnimators = {"", "Particles-Ink", "Particles-Grass", "Particles-Lava", "Particles-Crystals"};
	/// <summary>
	/// Indexed by depth in the Depth setter and in ShowStars, so depth 0..4 maps to these five
	/// sprites. The sprites are loaded once, when the class is first used.
	/// </summary>
	static public Sprite[] hexesSprites = { 
		Resources.Load<Sprite>("tiles/tile1-clear"), 
		Resources.Load<Sprite>("tiles/tile2-ink"), 
		Resources.Load<Sprite>("tiles/tile3-grass"),
		Resources.Load<Sprite>("tiles/tile4-lava"),
		Resources.Load<Sprite>("tiles/tile5-crystals")
	};
	static public Sprite[] hexesSelSprites = { 
		Resources.Load<Sprite>("tiles/tile1-clear-selected"), 
		Resources.Load<Sprite>("tiles/tile2-ink-selected"), 
		Resources.Load<Sprite>("tiles/tile3-grass-selected"),
		Resources.Load<Sprite>("tiles/tile4-lava-selected"),
		Resources.Load<Sprite>("tiles/tile5-crystals-selected")
	};
	
    /// <summary>
    /// Backing value of State. RecalculateState writes it directly and then rebuilds
    /// unconditionally. Enabled and Active change the visual without changing this value.
    /// </summary>
    crashHexState state;
    
    public crashHex.crashHexState State {
        get { return state; }
    
        // A rebuild happens only on a real change. Assigning the same state keeps the existing
        // handler, which is why Timer, Broomed, Dynamite and similar setters push their own
        // counters afterwards.
        set { 
            if (state == value) { }
            else {
                state = value;
                RefreshState(state);
            }
			// This runs even when nothing was rebuilt, so assigning the current state again
			// re-sends the color to the live handler.
			if (currentStateHandler != null) {
				currentStateHandler.hex = this;
				currentStateHandler.setColor(color);
			}
        }
    }

	/// <summary>
	/// Rebuilds the visual for a tile that should show something but has none, for example after
	/// Active was set false and then true again. Active does not rebuild on its own.
	/// </summary>
	public void SanityCheck() {
		if (enabled && active && currentRepresentationNode == null) {
			RecalculateState();
		}
	}

	/// <summary>
	/// Builds the representation for s from the tile's current fields. The old object is destroyed
	/// first, so a tile owns at most one. When the tile is disabled or inactive, or s is Null or
	/// Undefined, nothing is built and currentStateHandler stays null. The state field itself is
	/// never written here.
	/// </summary>
	void RefreshState(crashHexState s) {
		if (currentRepresentationNode != null) { 
			UnityEngine.Object.Destroy(currentRepresentationNode);
			currentStateHandler = null;
        }
		
        if ( enabled && active) {
            switch (s) {
                case crashHexState.crashHexStateNormal: {
                    // A plain piece drops any leftover broom, colorizer and timer counts.
                    // RecalculateState therefore checks those counts before falling back to
                    // Normal.
                    broomed = currentBroomed = 0;
                    colorized = currentColorized = 0;
                    timer = -1;
                        
					GameObject bnn = UnityEngine.Object.Instantiate (controller.buddyPrefab, colorContainerNode.transform, false);
					bnn.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
					currentRepresentationNode = bnn;
					currentStateHandler = bnn.GetComponent<buddyController>();
                }
                break;
                
                case crashHexState.crashHexStateTimer:
                {
					// The counter shown comes from the timer field, so the field must be set
					// before this state is built.
					GameObject bmm = UnityEngine.Object.Instantiate (controller.timerPrefab, colorContainerNode.transform, false);
					currentRepresentationNode = bmm;
					currentStateHandler = bmm.GetComponent<timerController>();
					((timerController)currentStateHandler).SetCounter(timer);
                }
                break;

                case crashHexState.crashHexStateDynamite:
                {
					GameObject bmd = UnityEngine.Object.Instantiate (controller.dynaPrefab, colorContainerNode.transform, false);
					currentRepresentationNode = bmd;
					currentStateHandler = bmd.GetComponent<DynaPrefabController>();
					((DynaPrefabController)currentStateHandler).setDirection(dynamite-1);
                }
                break;

                case crashHexState.crashHexStateJunk:
                {
					GameObject bjk = UnityEngine.Object.Instantiate (controller.junkPrefab, colorContainerNode.transform, false);
					currentRepresentationNode = bjk;
					currentStateHandler = bjk.GetComponent<junkController>();
                }
                break;

                case crashHexState.crashHexStateDiamond:
                {
					GameObject bjl = UnityEngine.Object.Instantiate (controller.juelPrefab, colorContainerNode.transform, false);
					currentRepresentationNode = bjl;

					currentStateHandler = bjl.GetComponent<diamondController>();
					// The color is forced before the handler block below runs, so the diamond
					// handler receives ColorAll whatever color the tile had.
					color = crashHexColor.crashHexColorAll;
                }
                break;

                case crashHexState.crashHexStateRock: {
					GameObject bmr = UnityEngine.Object.Instantiate (controller.rockPrefab, ColorContainerNode.transform, false);
					currentRepresentationNode = bmr;

					currentStateHandler = bmr.GetComponent<rockController>();
					((rockController)currentStateHandler).setHeight(rock);
                }
                break;

                case crashHexState.crashHexStateBroomed:
                {
					GameObject bmb = UnityEngine.Object.Instantiate (controller.broomPrefab, colorContainerNode.transform, false);
					currentRepresentationNode = bmb;

					currentStateHandler = bmb.GetComponent<broomController>();
					((broomController)currentStateHandler).setInitialBroom(broomed);
					((broomController)currentStateHandler).setCurrentBroom(currentBroomed);
                }
                break;

                case crashHexState.crashHexStateColorized:
                {
					GameObject bmc = UnityEngine.Object.Instantiate (controller.colorizerPrefab, colorContainerNode.transform, false);
					currentRepresentationNode = bmc;

					currentStateHandler = bmc.GetComponent<colorizerController>();
					((colorizerController)currentStateHandler).setInitialColorizer(colorized);
					((colorizerController)currentStateHandler).setCurrentColorizer(currentColorized);
                }
                break;
                
                default:
                break;
            }
        }
		// Each newly built handler gets a back-reference to this tile and the current color.
		if (currentStateHandler != null) {
			currentStateHandler.hex = this;
			currentStateHandler.setColor(color);
		}
    }
    
    /// <summary>
    /// The single GameObject for the current content. AnimateNet reads it from another tile as a
    /// tween start point.
    /// </summary>
    GameObject currentRepresentationNode;
    
    public GameObject ShapeSelectedNode {
        get { return shapeSelectedNode; }
        set { shapeSelectedNode = value; }
    }
    
    public GameObject ShapeNode {
        get { return shapeNode; }
        set { shapeNode = value; }
    }

    public GameObject ColorContainerNode {
        get { return colorContainerNode; }
        set { colorContainerNode = value; }
    }

    public GameObject ScoreMesh {
        get { return scoreMesh; }
        set { scoreMesh = value; }
    }
    
    public GameObject JoinNode {
        get { return joinNode; }
        set { joinNode = value; }
    }

	
    /// <summary>
    /// The tile is rebuilt as a plain piece whatever it held before; on an enabled, active tile
    /// that drops the broom and colorizer counts and the timer, and no other content flag.
    /// </summary>
    public bool Enabled {
        get { return enabled; }
        set { 
            enabled = value;
            RenderUtilities.Enable(shapeNode, enabled);
			// RefreshState does not write the state field. After this call, State can still report
			// the previous content while the visual is a plain piece, or nothing when disabled.
			RefreshState(crashHexState.crashHexStateNormal);
        }
    }
    
    public int Timer {
        get { return timer; }
        set { 
            timer = value;
			
			// -1 or lower means no timer. Any value from 0 upward shows a timer piece.
			if (timer <= -1) {
				State = crashHexState.crashHexStateNormal;
			}
			else {
				State = crashHexState.crashHexStateTimer;
				// The SetCounter below covers the case where the state was already Timer and no
				// rebuild happened. After a rebuild the counter is already set from the field.
				currentStateHandler.setColor(color);
				((timerController)currentStateHandler).SetCounter(timer);
			}
        }
    }

    public bool Active {
        get { return active; }
        set { 
			active = value;
			
			// Deactivating only removes the visual and keeps state and fields. Reactivating needs
			// SanityCheck or RecalculateState to show the content again.
			if (!active && currentRepresentationNode != null) {
				UnityEngine.Object.Destroy(currentRepresentationNode);
				currentStateHandler = null;
			}
		}
    }
    
    public int Broomed {
        get { return broomed; }
        set { 
            // The initial and remaining counts are both reset. For example, Broomed = 5 shows a
            // broom with initial 5 and current 5.
            broomed = value;
			currentBroomed = value;

			if (broomed == 0) {
				State = crashHexState.crashHexStateNormal;
			}
			else {
				State = crashHexState.crashHexStateBroomed;
				currentStateHandler.setColor(color);
				((broomController)currentStateHandler).setInitialBroom(broomed);
				((broomController)currentStateHandler).setCurrentBroom(currentBroomed);
			}
        }
    }
    
    /// <summary>
    /// Counts the broom down by one on an active tile. For example, going from 1 to 0 tells the
    /// handler to lose the broom, while 4 to 3 only updates the count. The handler must be a
    /// broomController, so the tile must be in the Broomed state. The state itself is not changed
    /// here.
    /// </summary>
    public void DecreazeBroom() {
		if (active) {
	        currentBroomed--;
			if (currentBroomed <= 0) {
				((broomController)currentStateHandler).onShouldLooseBroom();
			}
			else {
				((broomController)currentStateHandler).setCurrentBroom(currentBroomed);
			}
		}
    }

    public int Colorized {
        get { return colorized; }
        set { 
            // Same pattern as Broomed: the initial and remaining colorizer counts are both set,
            // and 0 returns the tile to a plain piece.
            colorized = value;
			currentColorized = value;

			if (colorized == 0) {
				State = crashHexState.crashHexStateNormal;
			}
			else {
				State = crashHexState.crashHexStateColorized;
				currentStateHandler.setColor(color);
				((colorizerController)currentStateHandler).setInitialColorizer(colorized);
				((colorizerController)currentStateHandler).setCurrentColorizer(currentColorized);
			}
        }
    }

    /// <summary>
    /// Counts the colorizer down the same way DecreazeBroom does. It needs the Colorized state so
    /// the handler cast holds.
    /// </summary>
    public void DecreazeColorizer() {
		if (active) {
			currentColorized--;
			if (currentColorized <= 0) {
				((colorizerController)currentStateHandler).onShouldLooseColorizer();
			}
			else {
				((colorizerController)currentStateHandler).setCurrentColorizer(currentColorized);
			}
		}
    }
    
    public bool Juel {
        get { return juel; }
        set { 
            juel = value;
            if (!juel)
                State = crashHexState.crashHexStateNormal;
            else {
                // Only the initial broom count is cleared. The remaining count is left as it was.
                broomed = 0;
                State = crashHexState.crashHexStateDiamond;
            }
        }
    }
    
    public int Dynamite {
        get { return dynamite; }
        set { 
            dynamite = value;
            if (dynamite == 0)
                State = crashHexState.crashHexStateNormal;
            else {
                broomed = 0;
                State = crashHexState.crashHexStateDynamite;
				currentStateHandler.setColor(color);
				((DynaPrefabController)currentStateHandler).setDirection(dynamite-1);
			}
            }
    }
    
    /// <summary>
    /// Negative values clamp to 0. When a positive rock reaches 0, the tile becomes Normal if the
    /// controller reports a rock on top, otherwise Null, and the controller is told a rock was
    /// destroyed. Setting 0 on a tile with no rock changes nothing. For example, rock 2 set to 1
    /// keeps the Rock state and only updates the height.
    /// </summary>
    public int Rock {
        get { return rock; }
        set {
			int oldRock = rock;
            rock = value;
            if (rock < 0)
                rock = 0;
            if (rock == 0) {
				if (oldRock > 0) {
					if (controller.HasRockOnTop(this)) {
						State = crashHexState.crashHexStateNormal;
					}
					else {
						State = crashHexState.crashHexStateNull;
					}
						
					controller.RockDestroyed(this);
				}
			}
            else {
                State = crashHexState.crashHexStateRock;
				((rockController)currentStateHandler).setHeight(rock);
			}
        }
    }

	public int Depth {
		get { return depth; }
		set { 
			depth = value;
			if (depth < 0)
				depth = 0;
			// Setting depth 0..4 picks the matching hexesSprites entry. Negative values clamp to 0
			// first.
			SpriteRenderer sr = shapeNode.GetComponent<SpriteRenderer>();
			sr.sprite = hexesSprites[depth];
		}
		}

	/// <summary>
	/// Pending depth loss, added up by DecreaseDepth and subtracted from depth in ShowStars.
	/// </summary>
	public int DepthDecreasal {
		get { return depthDecreasal; }
		set { depthDecreasal = value; }
	}


	public crashHexColor Color {
		get { return color; }
		set { 
			color = value;
			// Without a handler the color is only stored, and the next RefreshState pushes it.
			// Undefined hides the piece instead of recoloring it.
			if (currentStateHandler != null) {
				if (color == crashHexColor.crashHexColorUndefined)
					currentStateHandler.Hide();
				else {
					currentStateHandler.setColor(color);
					currentStateHandler.Show();
				}
			}
		}
	}

	public bool Selected {
		get { return selected; }
		set {
			selected = value;
			if (selected) {
				// Each true assignment instantiates a new overlay under shapeSelectedNode and
				// tells the handler it is selected.
				shapeSelectedObject = UnityEngine.Object.Instantiate (controller.shapeSelectedPrefab, shapeSelectedNode.transform, false);
				if (currentStateHandler != null) {
					currentStateHandler.Select();
				}
			}
			else {
				if (shapeSelectedObject != null) {
					UnityEngine.Object.Destroy(shapeSelectedObject);
					shapeSelectedObject = null;
				}
				if (currentStateHandler != null) {
					currentStateHandler.Deselect();
				}
			}
		}
	}

	public bool Junk {
		get { return junk; }
		set { 
			junk = value;
			if (!junk)
				State = crashHexState.crashHexStateNormal;
			else
				State = crashHexState.crashHexStateJunk;
		}
	}

	public int Required {
		get { return required; }
		set { 
			required = value;
			// Values above 3 show a king marker sized by required. The marker is created only
			// while none exists, so a later change that stays above 3 keeps the first size.
			if (required > 3) {
				if (kingNode == null) {
					kingNode = UnityEngine.Object.Instantiate (controller.kingPrefab, colorContainerNode.transform, false);
					kingNode.GetComponent<kingController>().setKingSize(required);
					
				}
			}
			else {
				if (kingNode != null) {
					UnityEngine.Object.Destroy(kingNode);
					kingNode = null;
				}
			}
		}
	}

	public int Walls {
		get { return walls; }
		set {
			// walls is a six-bit mask, with bit i being the side rotated -60*i degrees. For
			// example, walls = 5 has bits 0 and 2, which build walls at 0 and -120 degrees, each
			// pushed out by a third of the hex width. Each wall gets an under copy at z+1 and an
			// over copy at z-1. The walls are built only when no wall nodes exist, so a change
			// from one nonzero mask to another keeps the old walls.
			walls = value;
			if (walls > 0) {
				if (wallsDownNode == null) {
					Vector2 hexsize = controller.map.HexSize();
					
					wallsDownNode = new GameObject();
					wallsDownNode.transform.SetParent(shapeNode.transform, false);
					wallsDownNode.transform.Translate(new Vector3(0, 0, 1));
					
					wallsUpNode = new GameObject();
					wallsUpNode.transform.SetParent(shapeNode.transform, false);
					wallsUpNode.transform.Translate(new Vector3(0, 0, -1));
					
					for (int i=0; i<6; i++) {
						int mask = (int)Mathf.Pow(2, i);
						if ((walls & mask) == mask) {
							GameObject wallDown = UnityEngine.Object.Instantiate (controller.wallUnderPrefab, wallsDownNode.transform, false);
							GameObject wallUp = UnityEngine.Object.Instantiate (controller.wallOverPrefab, wallsUpNode.transform, false);
							
							wallDown.transform.Rotate(new Vector3(0, 0, -60*i));
							wallUp.transform.Rotate(new Vector3(0, 0, -60*i));
							
							wallDown.transform.Translate(new Vector3(0, hexsize.x/3, 0));
							wallUp.transform.Translate(new Vector3(0, hexsize.x/3, 0));
						}
					}
				}
			}
			else {
				// Clearing the mask destroys every wall child and both containers, then nulls the
				// containers so a later nonzero mask rebuilds them.
				if (wallsUpNode != null) {
					for (int i=0; i<wallsUpNode.transform.childCount; i++) {
						UnityEngine.Object.Destroy(wallsUpNode.transform.GetChild(i).gameObject);
					}
					for (int i=0; i<wallsDownNode.transform.childCount; i++) {
						UnityEngine.Object.Destroy(wallsDownNode.transform.GetChild(i).gameObject);
					}
					UnityEngine.Object.Destroy(wallsUpNode);
					UnityEngine.Object.Destroy(wallsDownNode);
					wallsUpNode = null;
					wallsDownNode = null;
				}
			}
		}
	}

	public bool Frozen {
		get { return frozen; }
        set {
			frozen = value;
			if (frozen) {
				if (frozenNode == null) {
					frozenNode = UnityEngine.Object.Instantiate (controller.frozenPrefab, colorContainerNode.transform, false);
					// A sorting order of 10 draws the ice above the piece sprites under the same
					// container.
					frozenNode.GetComponent<SpriteRenderer>().sortingOrder = 10;
				}
			}
			else {
				// The net-removal effect plays only when ice was actually present.
				if (frozenNode != null) {
					UnityEngine.Object.Destroy(frozenNode);
					frozenNode = null;
					GameObject net = UnityEngine.Object.Instantiate (controller.netRemovePrefab);
					net.transform.SetParent(colorContainerNode.transform, false);
				}
			}
		}
	}

	public bool InSpinner {
		get { return inSpinner; }
		set {
			inSpinner = value;
			if (inSpinner) {
				if (spinnerNode == null) {
					// The spinner is parented to shapeNode rather than colorContainerNode, so it
					// stays with the tile when content moves. RotateSpinner turns it 60 degrees
					// relative to its current angle.
					spinnerNode = UnityEngine.Object.Instantiate (controller.spinnerPrefab, shapeNode.transform, false);
				}
			}
			else {
				if (spinnerNode != null) {
					UnityEngine.Object.Destroy(spinnerNode);
					spinnerNode = null;
				}
			}
		}
	}

	public int MoveRange {
		get { return moveRange; }
		set { moveRange = value; }
	}
	
	public int PointsValue {
		get { return pointsValue; }
		set { pointsValue = value; }
	}
	
	/// <summary>
	/// Only records a one-step depth loss and flags ShowStars. The sprite and depth field change
	/// when ShowStars runs.
	/// </summary>
	public void DecreaseDepth() {
		if (depth>0) {
			shouldShowDecreaseDepth = true;	
			depthDecreasal++;
		}
	}
	
	/// <summary>
	/// Queues a loss of the full current depth, so the next ShowStars takes depth to 0.
	/// </summary>
	public void DecreaseDepthCompletelly() {
		if (depth>0) {
			shouldShowDecreaseDepth = true;	
			depthDecreasal = depth;
		}
	}
	
	/// <summary>
	/// removeReason must be set before calling. If a handler exists, plain, broom and colorizer
	/// pieces play an effectsClips entry chosen by RandomManager.Range(2, 6), and the handler is
	/// then told to destroy itself. Diamond and dynamite reasons add their effect and call
	/// ShowStars, which applies any pending depth loss. Peak5 adds its effect without ShowStars. A
	/// score pop follows whenever pointsValue is above zero.
	/// </summary>
	public void PlayBubleRemoveAnimation() {
		if (currentStateHandler != null) {
			playsRemoveAnimation = true;
			
			if (this.state == crashHexState.crashHexStateNormal || this.state == crashHexState.crashHexStateBroomed || this.state == crashHexState.crashHexStateColorized) {
				int soundRandom = RandomManager.Instance.Range(2, 6);
				SoundEffectsManager.Instance.PlayEffect(controller.effectsClips[soundRandom]);
			}
			currentStateHandler.Destroy();

		}
		switch ( removeReason ) {
		case removeHexReason.removeReasonDiamond:
		case removeHexReason.removeReasonDragonDiamond:
		{
			GameObject diaRemoval = UnityEngine.Object.Instantiate (controller.diamondGlowOnlyPrefab);
			diaRemoval.transform.SetParent(colorContainerNode.transform, false);
			ShowStars();
		}
			break;
		case removeHexReason.removeReasonDynamite:
		{
			GameObject diaRemoval = UnityEngine.Object.Instantiate (controller.dynamiteRemovePrefab);
			diaRemoval.transform.SetParent(colorContainerNode.transform, false);
			diaRemoval.GetComponent<DynaExplosionController>().setColor(this.Color);
			ShowStars();
		}
			break;
		case removeHexReason.removeReasonPeak5: 
		{
			GameObject diaRemoval = UnityEngine.Object.Instantiate (controller.broomAppliedPrefab);
			diaRemoval.transform.SetParent(colorContainerNode.transform, false);
		}
			break;
		}
		
		if (pointsValue > 0) {
			ShowScoreAnimation();
		}
	}

	/// <summary>
	/// Puts pointsValue into the score text at the shape's position, with z -5 to sit in front. It
	/// then moves the text up 3 units over 0.6 seconds and blanks it on completion. The mesh itself
	/// stays enabled.
	/// </summary>
	void ShowScoreAnimation() {
		TextMesh tx = scoreMesh.GetComponent<TextMesh>();
		tx.text = pointsValue.ToString();
		RenderUtilities.Enable(scoreMesh, true);
		
		scoreMesh.transform.localPosition = new Vector3(shapeNode.transform.localPosition.x, shapeNode.transform.localPosition.y, -5);
		scoreMesh.transform.localScale = new Vector3(1f, 1f, 1f);

		Sequence mySequence = DOTween.Sequence();
		mySequence.Append(scoreMesh.transform.DOLocalMoveY(scoreMesh.transform.localPosition.y + 3f, 0.6f, false));
		mySequence.OnComplete(() => {
			tx.text = string.Empty;
		});
	}

	/// <summary>
	/// With a pending depth loss, the particle name and the user counter use the depth before the
	/// loss. For example, depth 2 with decreasal 1 gives "Particles-Grass", counts "cntr_tile_2",
	/// leaves depth 1 and shows the tile2-ink sprite. depthDecreasal is not reset here. Without a
	/// pending loss, plain, broom and colorizer pieces show color-textured stars instead. Those
	/// same states always get the first effect clip at the end.
	/// </summary>
	public void ShowStars() {
		if (shouldShowDecreaseDepth) {
			shouldShowDecreaseDepth = false;
			string s = removeAnimators[depth];
			
			UserManager.Instance.IncreaseCounter("cntr_tile_" + (depth).ToString(), false);
			
			depth -= depthDecreasal;
			
			if (depth < 0) {
				depth = 0;
			}

			SpriteRenderer rend = shapeNode.GetComponent<SpriteRenderer>();
			rend.sprite = hexesSprites[depth];

			if (s.Length > 0) {
				UnityEngine.Object particlePrefab = Resources.Load("tiles/" + s);
				GameObject instantiatedParticles = (GameObject)MonoBehaviour.Instantiate(particlePrefab);
				instantiatedParticles.AddComponent<ParticleSystemAutoDestroy>();
				instantiatedParticles.transform.SetParent(ColorContainerNode.transform, false);

				SoundEffectsManager.Instance.PlayEffect(Resources.Load<AudioClip>("sounds/ColorBuddies/ClearTileGlobal"));
			}
		} else
		if (state == crashHexState.crashHexStateNormal || state == crashHexState.crashHexStateBroomed || state == crashHexState.crashHexStateColorized) {
			UnityEngine.Object particlePrefab = Resources.Load("startParticles");
			GameObject instantiatedParticles = (GameObject)MonoBehaviour.Instantiate(particlePrefab);
			ParticleSystem ps = instantiatedParticles.GetComponent<ParticleSystem>();
			Renderer rend = ps.GetComponent<Renderer>();
			rend.material.mainTexture = Resources.Load<Texture>("stars/star"+(int)(color));
			instantiatedParticles.AddComponent<ParticleSystemAutoDestroy>();
			instantiatedParticles.transform.SetParent(ColorContainerNode.transform, false);
		}

		if (state == crashHexState.crashHexStateNormal || state == crashHexState.crashHexStateBroomed || state == crashHexState.crashHexStateColorized) {
			SoundEffectsManager.Instance.PlayEffect(controller.effectsClips[0]);
		}
    }
	
	/// <summary>
	/// The key is "q_r" of the tile one row below. For example, q 3 and r 5 give "3_4".
	/// </summary>
	public string BottomHexKey {
		get { 
			return q.ToString() + "_" + (r-1).ToString(); 
		}
	}
	
	public string UpHexKey {
		get { 
			return q.ToString() + "_" + (r+1).ToString(); 
		}
	}

	/// <summary>
	/// Copies the content fields through h's getters (not rock, depth or overlays), rebuilds this
	/// tile, and places its content container at h's container world position. It then clears h to
	/// Null. Clearing must come after the copy because Clear zeroes those fields.
	/// </summary>
	public void MoveColorFromHex(crashHex h) {
		juel = h.Juel;
		timer = h.Timer;
		color = h.Color;
		junk = h.Junk;
		dynamite = h.Dynamite;
		broomed = h.Broomed;
		currentBroomed = h.currentBroomed;
		colorized = h.Colorized;
		currentColorized = h.currentColorized;
		
		RecalculateState();
		
		colorContainerNode.transform.position = new Vector3(h.ColorContainerNode.transform.position.x, h.ColorContainerNode.transform.position.y, h.ColorContainerNode.transform.position.z);
        h.Clear();
	}
	
	/// <summary>
	/// Copies the same fields as MoveColorFromHex but builds nothing and leaves h intact. The
	/// caller must run RecalculateState to show the result.
	/// </summary>
	public void CopyCharacteristics(crashHex h) {
		juel = h.Juel;
		timer = h.Timer;
		color = h.Color;
		junk = h.Junk;
		dynamite = h.Dynamite;
		broomed = h.Broomed;
		currentBroomed = h.currentBroomed;
		colorized = h.Colorized;
		currentColorized = h.currentColorized;
	}

	/// <summary>
	/// Priority runs diamond, dynamite, junk, timer (0 or more), remaining broom, remaining
	/// colorizer, rock, then plain. For example, a tile with both juel and timer 3 shows a diamond.
	/// The rebuild always happens, even when the state is unchanged.
	/// </summary>
	public void RecalculateState() {
		state = crashHexState.crashHexStateNormal;
		if (juel)
			state = crashHexState.crashHexStateDiamond;
		else
		if (dynamite > 0)
			state = crashHexState.crashHexStateDynamite;
		else
		if (junk)
			state = crashHexState.crashHexStateJunk;
		else
		if (timer >= 0)
			state = crashHexState.crashHexStateTimer;
		else
		if (currentBroomed > 0)
			state = crashHexState.crashHexStateBroomed;
		else
		if (currentColorized > 0)
			state = crashHexState.crashHexStateColorized;
		else
		if (rock > 0)
			state = crashHexState.crashHexStateRock;
		
		RefreshState (state);
	}
	
	/// <summary>
	/// Every power-up manager is asked for the current move count before one is picked. Slot 1 is
	/// junk, 2 timer, 3 broom and 4 colorizer, with one slot drawn at random when several qualify.
	/// Slot 0 gives a plain piece. Junk keeps the previous color and position. Every other outcome
	/// draws a color from 1 with upper argument nColors + 1 and moves the content container to p,
	/// keeping its depth.
	/// </summary>
	public void SetNewColor(Vector2 p) {
		
		int movements = controller.levelMetrics.CurrentMovements;
		List<int> slots = new List<int>(4);
		if (controller.levelInfo.junkPManager.GetChose(movements) == true) 
		{
			slots.Add(1);
		}
		if (controller.levelInfo.timerPManager.GetChose(movements) == true)
		{
			slots.Add(2);
		}
		if (controller.levelInfo.broomPManager.GetChose(movements) == true) 
		{
			slots.Add(3);
		}
		if (controller.levelInfo.colorizerPManager.GetChose(movements) == true) 
		{
			slots.Add(4);
		}
		
		int slot = 0;
		if (slots.Count > 0) 
		{
			if (slots.Count == 1) 
			{
				slot = slots[0];
			}
			else 
			{
				int i = RandomManager.Instance.Range(0, slots.Count);
				slot = slots[i];
			}
		}
		
		if (slot == 1) {
			Junk = true;
			controller.levelInfo.junkPManager.GotIt(movements);
		}
		else {
			int colorRandom = RandomManager.Instance.Range(1, controller.levelInfo.nColors + 1);
			color = (crashHexColor)colorRandom;
			colorContainerNode.transform.position = new Vector3(p.x, p.y, colorContainerNode.transform.position.z);
			
			if (slot == 2) {
				// The draw is shifted by one so the timer starts above the lowest value
				// RandomManager returns for 0.
				Timer = RandomManager.Instance.Range(0, controller.levelInfo.maxTimerCount) + 1;
				controller.levelInfo.timerPManager.GotIt(movements);
			}
			else {
				if (slot == 3) {
					Broomed = 5;
					// PowerupsCreated slot 0 counts brooms and slot 1 counts colorizers.
					controller.levelMetrics.PowerupsCreated[0]++;
					controller.levelInfo.broomPManager.GotIt(movements);
				}
				else {
					if (slot == 4) {
						Colorized = 5;
						controller.levelMetrics.PowerupsCreated[1]++;
						controller.levelInfo.colorizerPManager.GotIt(movements);
					}
					else {
						State = crashHexState.crashHexStateNormal;
					}
				}
			}
			

		}

		// Rebuilds once more from the fields the setters above wrote.
		RecalculateState();
	}
    
	/// <summary>
	/// idx selects the effect: 0 broom applied, 1 colorizer applied, 2 diamond glow. It needs a
	/// live handler, fades the tile sprite out over 0.2 seconds and shows mscore as the score pop.
	/// </summary>
	public void Kill(int idx, int mscore) {
		GameObject[] prefabs = {controller.broomAppliedPrefab, controller.colorizerAppliedPrefab, controller.diamondGlowOnlyPrefab};
		pointsValue = mscore;

		GameObject diaRemoval = UnityEngine.Object.Instantiate (prefabs[idx]);
		currentStateHandler.Destroy();
		
		shapeNode.GetComponent<SpriteRenderer>().DOFade(0, 0.2f);
		diaRemoval.transform.SetParent(colorContainerNode.transform, false);
		ShowScoreAnimation();
	}

	/// <summary>
	/// Resets every content field, and the Null state removes the representation. Color, depth and
	/// overlays are kept.
	/// </summary>
	public void Clear() {
		dynamite = 0;
		timer = -1;
		junk = false;
		juel = false;
		rock = 0;
		broomed = 0;
		currentBroomed = 0;
		colorized = 0;
		currentColorized = 0;
		
		State = crashHexState.crashHexStateNull;
	}
	
	/// <summary>
	/// Flies the ice in from origin's piece position to its own place over one second while
	/// punching its scale. It needs frozenNode here and a representation on origin.
	/// </summary>
	public void AnimateNet(crashHex origin) {
		Transform tr = frozenNode.GetComponent<SpriteRenderer>().transform;
		DG.Tweening.Sequence mySequence = DG.Tweening.DOTween.Sequence();
		mySequence.Append(tr.DOMove(origin.currentRepresentationNode.transform.position, 1f, false).From());
		mySequence.Join(tr.DOPunchScale(new Vector3(1f, 1f, 1f), 1f, 1, 1f));
	}
	
	/// <summary>
	/// The Editor setters write raw fields with no visual update. Later setters or RecalculateState
	/// show them.
	/// </summary>
	public void EditorEnable(bool e) {
		enabled = e;
	}
	
	public void EditorDepth(int d) {
        depth = d;
	}
	
	public void EditorRequired(int r) {
        required = r;
	}
	
	public void EditorRock(int r) {
		rock = r;
	}
	
	public void EditorFrozen(bool f) {
		frozen = f;
	}
	
	public void EditorWalls(int w) {
		walls = w;
	}
	
	/// <summary>
	/// Drops junk, timer, broom and colorizer but keeps diamond, dynamite and rock, then rebuilds
	/// from what remains.
	/// </summary>
	public void ClearDropingFeatures() {
		junk = false;
		timer = -1;
		broomed = 0;
		currentBroomed = 0;
		colorized = 0;
		currentColorized = 0;
        
		RecalculateState();
	}
	
	public void RotateSpinner() {
		if (spinnerNode != null) {
			spinnerNode.transform.DORotate(new Vector3(0, 0, -60f), 0.3f, RotateMode.Fast).SetRelative(true);
		}
	}
	
	/// <summary>
	/// A junk piece, a rock or ice makes the tile unplayable. canDecreaseHeight ignores junk.
	/// </summary>
	public bool isPlayable {
		get { return enabled && active && !junk && rock == 0 && !frozen; }
    }
    
	public bool canDecreaseHeight {
		get { return enabled && active && rock == 0 && !frozen; }
    }
    
    /// <summary>
    /// The neighbor test goes through the map's wall-filtered neighbor list, so a playable tile
    /// behind a wall does not count.
    /// </summary>
    public bool canBecomeFrozen {
		get { return enabled && active && !frozen &&
				(        state == crashHexState.crashHexStateNormal
		    	      || state == crashHexState.crashHexStateDiamond
		              || state == crashHexState.crashHexStateDynamite
					  || state == crashHexState.crashHexStateBroomed
					  || state == crashHexState.crashHexStateColorized
    	      ) && hasPlayableNeighbor(); }
    }
    
	/// <summary>
	/// Only an enabled, active tile holding a plain piece qualifies.
	/// </summary>
	public bool canTakePowerUp {
		get { return enabled && active && state == crashHexState.crashHexStateNormal; }
    }


	bool hasPlayableNeighbor() {
		List<crashHex> nei = controller.map.neighboursWallsFiltered(this);
		foreach (crashHex h in nei) {
			if (h.isPlayable)
				return true;
		}
		return false;
	}

    /// <summary>
    /// The broom counts are stored under the "tnt" and "currentTnt" keys, which setStateFromJson
    /// reads back.
    /// </summary>
    public JSONObject GetState() {
		JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);
		
		jo.AddField("enabled", enabled);
		jo.AddField("active", active);
		jo.AddField("color", (int)color);
		jo.AddField("state", (int)state);
		jo.AddField("depth", depth);
		jo.AddField("rock", rock);
		jo.AddField("timer", timer);
		jo.AddField("junk", junk);
		jo.AddField("frozen", frozen);
		jo.AddField("dynamite", dynamite);
		jo.AddField("juel", juel);
		jo.AddField("tnt", broomed);
		jo.AddField("currentTnt", currentBroomed);
		jo.AddField("colorized", colorized);
		jo.AddField("currentColorized", currentColorized);
		jo.AddField("required", required);
		jo.AddField("walls", walls);
		jo.AddField("inSpinner", inSpinner);
		
        return jo;
    }

    public void setStateFromJson(JSONObject j) {
		bool pEnabled = false;
		j.GetField(ref pEnabled, "enabled", null);
		// The Enabled setter rebuilds a plain piece and resets the broom, colorizer and timer
		// counts. That is why those raw values are written later in this method.
		Enabled = pEnabled;
		bool pActive = false;
		j.GetField(ref pActive, "active", null);
		// Enabled, active, depth, rock, color, ice, required, walls and spinner go through their
		// setters so their visuals update. The other fields are written raw and shown by the
		// RecalculateState at the end. Missing keys keep the default given here.
		Active = pActive;
		int pDepth = 0;
		j.GetField(ref pDepth, "depth", null);
		Depth = pDepth;
		int pRock = 0;
		j.GetField(ref pRock, "rock", null);
		// If this tile already had rock and the saved value is 0, the setter also reports a
		// destroyed rock to the controller.
		Rock = pRock;
		int pColor = 0;
        j.GetField(ref pColor, "color", null);
		Color = (crashHexColor)pColor;
		bool pFrozen = false;
        j.GetField(ref pFrozen, "frozen", null);
		Frozen = pFrozen;
		
		int pTimer = 0;
		j.GetField(ref pTimer, "timer", null);
		timer = pTimer;
		bool pJunk = false;
		j.GetField(ref pJunk, "junk", null);
		junk = pJunk;
		int pDynamite = 0;
		j.GetField(ref pDynamite, "dynamite", null);
		dynamite = pDynamite;
		bool pJuel = false;
		j.GetField(ref pJuel, "juel", null);
		juel = pJuel;
		int pTnt = 0;
		j.GetField(ref pTnt, "tnt", null);
		broomed = pTnt;
		// This reads straight into the field, so a missing key leaves the tile's current remaining
		// count.
		j.GetField(ref currentBroomed, "currentTnt", null);
		int pColorized = 0;
		j.GetField(ref pColorized, "colorized", null);
		colorized = pColorized;
		j.GetField(ref currentColorized, "currentColorized", null);
		int pRequired = 0;
		j.GetField(ref pRequired, "required", null);
		Required = pRequired;
		int pWalls = 0;
		j.GetField(ref pWalls, "walls", null);
		Walls = pWalls;
		bool pInSpinner = false;
		j.GetField(ref pInSpinner, "inSpinner", null);
		InSpinner = pInSpinner;
		
		// One rebuild shows all the raw content written above.
		RecalculateState();
	}
	
	public bool playsRemoveAnimation = false;
	/// <summary>
	/// -1 means no timer. Setters and RecalculateState treat 0 and up as a running timer.
	/// </summary>
	private int timer = -1;
	private int rock = 0;
	private bool enabled = true;
	private int depth;
	private bool shouldShowDecreaseDepth;
	private bool selected;
	private int required;
	private bool junk;
	private bool frozen;
	private int dynamite;
	private bool juel;
	private int pointsValue;
	private int moveRange;
	/// <summary>
	/// broomed holds the initial broom count and currentBroomed the remaining one. The colorized
	/// pair below works the same way.
	/// </summary>
	private int broomed;
	private int currentBroomed;
	private int colorized;
	private int currentColorized;
	/// <summary>
	/// Six-bit side mask, as read by the Walls setter.
	/// </summary>
	private int walls;
	private bool inSpinner;
    
	private crashHexColor color;
    
	public  removeHexReason removeReason;
	
	private GameObject shapeNode;
	private GameObject joinNode;
	/// <summary>
	/// Parent for the piece, ice, king and effects. MoveColorFromHex and SetNewColor move it
	/// independently of the tile shape.
	/// </summary>
	public GameObject colorContainerNode;
	private GameObject scoreMesh;

	private GameObject frozenNode;
	private GameObject kingNode;
	private GameObject shapeSelectedNode;
	private GameObject shapeSelectedObject;
	private GameObject wallsDownNode;
	private GameObject wallsUpNode;
	private GameObject spinnerNode;

	/// <summary>
	/// Handler of the current representation. It is null while nothing is built, so casts in the
	/// count and removal methods need the matching state.
	/// </summary>
	public crashHexHandler currentStateHandler = null;
	public GameController controller;

	private bool active = true;
	private int depthDecreasal;

    /// <summary>
    /// Starts as Undefined with no visual. controller and the node fields are assigned afterwards,
    /// before any setter that instantiates prefabs.
    /// </summary>
    public crashHex(int q_, int r_): base(q_, r_) {
		playsRemoveAnimation = false;
        enabled = true;
		active = true;
		state = crashHexState.crashHexStateUndefined;
		junk = false;
		dynamite = 0;
		frozen = false;
		juel = false;
		rock = 0;
		timer = -1;
		broomed = 0;
		colorized = 0;
		walls = 0;
    }
}
