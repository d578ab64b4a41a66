/*
 * Draws two buttons; "play" steps the child Animation through the clips named in actionname.
 * Objects whose names mark them as clones rebind each material to the shader that Shader.Find
 * returns for its current name.
 */
using UnityEngine;

public class AnimotorOpt : MonoBehaviour {

	Animation animator;
	public string[] actionname;
	// Use this for initialization
	void Start () {
		animator=this.gameObject.GetComponentInChildren<Animation>();
		if (gameObject.name.Contains("(Clone)")) {
			Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers) {
				foreach(Material m in renderer.materials){
					m.shader=Shader.Find(m.shader.name);
				}
			}
		}

	}

	void PlayAni(){
	}
	int length;
	int i;
	// Update is called once per frame
	void Update () {
	}
	void OnGUI(){
		if (GUI.Button(new Rect(10,10,100,50),"onclick"))
		{
			PlayAni();
		}
	if (GUI.Button(new Rect(100,10,100,50),"play")) {
		PlayMyAni();
		}
	}
	void PlayMyAni(){
		

		// This is a 1-based cursor. With three names it runs 1, 2, 3, then wraps back to 1.
		length++;
		if (length > actionname.Length) {
			length = 1;

			
		}
		Debug.Log(length+"=========="+actionname.Length);
		animator.Play(actionname[length-1]);

	}
}
