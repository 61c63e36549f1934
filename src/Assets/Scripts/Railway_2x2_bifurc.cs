/*
 * A 2x2 switch piece whose tipo_bifurcacion (1, 2 or 3) selects its geometry. Start computes the
 * centre and angle values that wheel points will use and shows the mesh for the starting state. It
 * then registers the cells it covers in ViasIndex. Wheel points entering are counted in hay_tren
 * and given a via type that depends on state. Clicking calls changeState, which toggles state and
 * plays the track and lever animations only while nothing is animating and no wheel is on the
 * piece. FixedUpdate turns the highlight back on once all of that has ended.
 */
using UnityEngine;

[System.Serializable]
public class Railway_2x2_bifurc : Railway {
	
	// Public member data
	public int  tipo_bifurcacion = 1;
	
	public GameObject bola; 
	
	private float ang;
	private float cx, cz;
	
	private float ang1, ang2;
	private float cx1, cz1;
	private float cx2, cz2;
	
	private GameObject palanca;
	
	/// <summary>
	/// These compare against state. The int field starts at 0, so types 1 and 2 begin in MODO_RECTA
	/// while Start sets type 3 to MODO_CURVA.
	/// </summary>
	private int MODO_RECTA = 0;
	private int MODO_CURVA  = 1;
	private int state;
	
	private int  hay_tren ;
	private bool  animacion;
	
	private HighlightPlane high ;
	
	// Use this for initialization
	public override void Start ()
	{
		high = transform.parent.parent.transform.Find("hilight_plane").GetComponent<HighlightPlane>();
		
		// Unity's ToEulerAngles gives radians, so ang is the yaw in radians for all of the
		// trigonometry below.
		ang = transform.rotation.ToEulerAngles().y;
		if (tipo_bifurcacion == 1) {
			cx = transform.position.x + -7.5f*Mathf.Cos(Mathf.PI*0.25f - (ang) + Mathf.PI);
			cz = transform.position.z + -7.5f*Mathf.Sin(Mathf.PI*0.25f - (ang) + Mathf.PI);
		} else if (tipo_bifurcacion == 2) {
			cx = transform.position.x + -7.5f*Mathf.Cos(Mathf.PI*0.25f - (ang) - Mathf.PI*0.5f);
			cz = transform.position.z + -7.5f*Mathf.Sin(Mathf.PI*0.25f - (ang) - Mathf.PI*0.5f);
		} else if (tipo_bifurcacion == 3) {
			// For type 3, cx and cz are used as scratch values twice. The final pair keeps the
			// second offset point, which is what OnTriggerExitNew passes on.
			cx = transform.position.x + ((-4.659f)*Mathf.Sin(ang) - (0.154f)*Mathf.Cos(ang));
			cz = transform.position.z + ((-4.659f)*Mathf.Cos(ang) + (0.154f)*Mathf.Sin(ang));
				
			cx2 = cx + -7.5f*Mathf.Cos( Mathf.PI*0.25f - (ang) + Mathf.PI*0.5f);
			cz2 = cz + -7.5f*Mathf.Sin( Mathf.PI*0.25f - (ang) + Mathf.PI*0.5f );
			
			cx = transform.position.x + (   0.34132f *Mathf.Sin(ang) - (0.154f)*Mathf.Cos(ang));
			cz = transform.position.z + (   0.34132f *Mathf.Cos(ang) + (0.154f)*Mathf.Sin(ang));
				
			cx1 = cx - 7.5f*Mathf.Cos( Mathf.PI*0.25f - (ang) + Mathf.PI );
			cz1 = cz - 7.5f*Mathf.Sin( Mathf.PI*0.25f - (ang) + Mathf.PI );
			
			ang1 = ang;
			// The second branch uses the opposite heading, half a turn from the first.
			ang2 = (ang + Mathf.PI);
		} 
		
		
		if (tipo_bifurcacion == 3) {
			transform.Find("railways_bifurc_a_01").renderer.active = true;

			//desactivar mlaya via_bifurc_b derecha
			transform.Find("railways_bifurc_b_01").renderer.active = false;
			
			state = MODO_CURVA;
		} else {
			transform.Find("railways_bifurc_a_01").renderer.active = false;

			transform.Find("railways_bifurc_b_01").renderer.active = true;
		}
		
		// The 2x2 footprint's lower corner cell is taken from the centre moved back by half a
		// cell. For example, x = 7.5 gives (7.5 - 2.5) / 5 = 1, so cells 1 and 2 are covered.
		int ix = (int)Mathf.Round((transform.position.x-2.5f)/5);
		int iz = (int)Mathf.Round((transform.position.z-2.5f)/5);
		
		// Yaw is turned into quarter turns. For example, ang = π/2 gives 1, and ang = π gives 2.
		int iang = (int)Mathf.Round((ang)/(Mathf.PI/2)) % 4;
		
		ViasIndex.getInstance().addViaIndex(ix, iz , this );
		ViasIndex.getInstance().addViaIndex(ix+1, iz , this );
		ViasIndex.getInstance().addViaIndex(ix+1, iz+1 , this );
		ViasIndex.getInstance().addViaIndex(ix, iz + 1, this );
		
		// Type 3 covers two more cells, on the side chosen by iang. For a value outside 0 to 3 no
		// branch runs, and only the four base cells are registered.
		if (tipo_bifurcacion == 3) {
			if (iang == 0) {
				ViasIndex.getInstance().addViaIndex(ix, iz - 1, this );
				ViasIndex.getInstance().addViaIndex(ix + 1, iz - 1, this );
			} else if (iang == 1) {
				ViasIndex.getInstance().addViaIndex(ix - 1, iz, this );
				ViasIndex.getInstance().addViaIndex(ix - 1, iz + 1, this );	
			} else if (iang == 2) {
				ViasIndex.getInstance().addViaIndex(ix, iz + 2, this );
				ViasIndex.getInstance().addViaIndex(ix + 1, iz + 2, this );	
			} else if (iang == 3) {
				ViasIndex.getInstance().addViaIndex(ix + 2, iz, this );
				ViasIndex.getInstance().addViaIndex(ix + 2, iz + 1, this );
			}
		}
		
	}
	
	
	public override void OnTriggerEnterNew(GameObject other) {
		//Tocando la via
		int tipo_via ;
		if (other.tag == "trainpoint") {
			// Each wheel point counts separately, so hay_tren is the number of wheel points on the
			// piece, and changeState refuses while it is above zero.
			hay_tren++;
			animacion = true;
			
			high.setDisabled();
			
			TrainWheelsMove tf = other.GetComponent<TrainWheelsMove>() ;
			
			if (tipo_bifurcacion == 3) {
				if (state == MODO_CURVA) {
					tf.setTipoVia(2, transform.rotation*Vector3.right , cx1, cz1, ang1, false );
				} else {
					tf.setTipoVia(6, transform.rotation*Vector3.right , cx2, cz2, ang2,  false);
				}
			} else {
				if (state == MODO_CURVA) {
					tipo_via = 2;
					if (tipo_bifurcacion == 2)
						tipo_via = 6;
					tf.setTipoVia(tipo_via, transform.rotation*Vector3.right , cx, cz, ang, false );
				} else {
					// These locals hide the type-3 fields of the same names. In straight mode for
					// types 1 and 2, they move the centre by 5 and 7.85 units along the rotated
					// axes.
					float cx1, cz1;
					if (tipo_bifurcacion == 1) {
						cx1 = cx - Mathf.Cos(-ang)*5 - 7.85f * Mathf.Sin(ang);
						cz1 = cz - Mathf.Sin(-ang)*5 - 7.85f * Mathf.Cos(ang);
					} else {
						cx1 = cx - Mathf.Cos(Mathf.PI - ang)*5 - 7.85f * Mathf.Sin(ang);
						cz1 = cz - Mathf.Sin(Mathf.PI - ang)*5 - 7.85f * Mathf.Cos(ang);
					}
					
					tf.setTipoVia(4, transform.rotation*Vector3.right , cx1, cz1, ang , false);
				}
			}
		}

		
	}
	
	public override void OnTriggerExitNew(GameObject other) {
		//Tocando la via
		if (other.tag == "trainpoint") {
			hay_tren--;
			
			TrainWheelsMove tf = other.GetComponent<TrainWheelsMove>() ;
			// On exit every type reports the stored cx, cz and ang, whatever the state on entry.
			tf.setTipoVia(0, transform.rotation*Vector3.right, cx, cz, ang, false);
			
		}
	}
	
	
	//Update
	public override void FixedUpdate ()
	{
		
		// palanca must be set through setPalanca before the first FixedUpdate runs, because this
		// line reads its animation.
		if (animacion && (!transform.parent.animation.isPlaying ) && ( !palanca.animation.isPlaying ) && (hay_tren == 0) ) {
			high.setEnabled();
			animacion = false;
		}
	}
	
	
	public override void OnMouseUp( ) {
		changeState();
	}
	
	public override void changeState() {
		
		// Toggling is blocked while a wheel is on the switch or either animation is playing, so
		// the state cannot change under a train.
		if ( transform.parent.animation.isPlaying || palanca.animation.isPlaying || hay_tren > 0 ) {
		
			high.setError();
		
		} else {
		
			WorldUpdater.num_clicks++;
			
			high.setClick();
		
			animacion = true;
			
			int inum;
			
			// inum is chosen before state flips. For example, type 1 in straight mode plays
			// "1direccio1" and "lever_01", then switches to the curve.
			if (state == MODO_RECTA)
				inum = 1;
			else
				inum = 2;
			
			if (tipo_bifurcacion == 3) {
				if (state == MODO_CURVA)
					transform.parent.animation.Play("izq_der");
				else //MODO_RECTA
					transform.parent.animation.Play("der_izq");
			} else {
				transform.parent.animation.Play(tipo_bifurcacion + "direccio" + inum );
			}
			
			palanca.animation.Play("lever_0" + inum );
			
			// The visible mesh follows the new state: mesh a for the curve and mesh b for the
			// straight.
			if (state == MODO_RECTA) {
				state = MODO_CURVA;
				transform.Find("railways_bifurc_a_01").renderer.active = true;
				transform.Find("railways_bifurc_b_01").renderer.active = false;
			} else {
				state = MODO_RECTA;
				transform.Find("railways_bifurc_a_01").renderer.active = false;
				transform.Find("railways_bifurc_b_01").renderer.active = true;
			}
		}

	} // End function
	
	public override void setPalanca(GameObject  pal) {
		palanca = pal;
	}
	
}
