/*
 * Auto-scrolls an NGUI grid of cards sideways, one cell at a time. NextPic runs after StayTime
 * seconds and sets HuaDong. Update then slides the parent panel's clip range and position at 300
 * units per second until one cell width has passed. It then snaps to the page, clears HuaDong and
 * schedules the next NextPic.
 */
using UnityEngine;
using System.Collections;

public class LoadMenuUIGrid : MonoBehaviour {
	
	private System.Collections.ArrayList wwwArray;
	//屏幕所以展示的卡牌UIObj
	GameObject[] objectArray;
	
	private UnityEngine.WWW wwwdownload;
	private string[] logo_Img_Array;
	private bool[] IsNewarray;
	
	private string[] AdressList;   //网址
	
	
	private int[] arIDarray;    //arID
	public int imgCount;
	
	private int downLoadID = 0;
	
	
	private bool HuaDong = false;
	
	private bool setFirst = false;
	
	private int curpage = 0;
	
	private float myLength = 0; 
	private float cellWidth;
	
	
	// Use this for initialization
	
	private float StayTime = 5;
	void Awake()
	{	
	}
	
	void Start () {
		GlobalManager.FreeAR_Bool = false;
		cellWidth = GetComponent<UIGrid>().cellWidth;
		
		Invoke("NextPic",StayTime);
	}

	// Update is called once per frame
	void Update () {
		
		if(imgCount>1)
		{			
			// curpage changes only when the panel sits exactly on a cell boundary; for example, x
			// = -2 * cellWidth gives page 3.
			if(-1f*transform.parent.localPosition.x%cellWidth == 0)
			{
				if(curpage!=(int)(-1*transform.parent.localPosition.x/cellWidth)+1)
				{
					curpage = (int)(-1*transform.parent.localPosition.x/cellWidth)+1;
				}
			}
			
			if(HuaDong)
			{
			
				myLength += Time.deltaTime*300;
				Vector4 tempvector = transform.parent.GetComponent<UIPanel>().clipRange;
			
				tempvector.x += Time.deltaTime*300;
			
				// Past the last cell the clip range wraps to 0, the page resets to 0 and the wait
				// starts again.
				if(tempvector.x > imgCount*cellWidth)
				{
					tempvector.x =0;
					curpage = 0;
					HuaDong = false;
					Invoke("NextPic",StayTime);
				}
				transform.parent.GetComponent<UIPanel>().clipRange = tempvector;
			
				transform.parent.localPosition = new Vector3(-1f*tempvector.x, transform.parent.localPosition.y,transform.parent.localPosition.z);
			
			
				if(myLength>= gameObject.GetComponent<UIGrid>().cellWidth)
				{
					Vector4 tempvector2 = transform.parent.GetComponent<UIPanel>().clipRange;
					// The snap uses curpage, which is one more than the visible cell index, so the
					// panel lands on the next cell.
					tempvector2.x = curpage*cellWidth;
					transform.parent.GetComponent<UIPanel>().clipRange = tempvector2;
					transform.parent.localPosition = new Vector3(-1f*tempvector2.x, transform.parent.localPosition.y,transform.parent.localPosition.z);
					myLength =0;
					HuaDong = false;
				
					Invoke("NextPic",StayTime);	
				}
			}
		}
	}
	
	void SetFirst()
	{
	}
	
	//切换下一张
	void NextPic()
	{
		HuaDong = true;
	}
	
	void UpdatePic()
	{}
}
