/*
 * Fills the attached text mesh with a random promo line for package, hint or store screens and
 * moves a check icon beside the text. Start calls Load, which overwrites the message arrays, so a
 * setter called before Start uses whatever the inspector holds.
 */
using UnityEngine;

public class TextBannerHandler : MonoBehaviour 
{
    public string BannerType = string.Empty;
    
    public string[] storeHintMessage;
	public string[] storeMessage;
	public string[] packageMessages;
	public tk2dSprite imgCheck;
	
	// Use this for initialization
	void Start () 
	{
		Load();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void Load()
	{
		// Splitting on '|' keeps surrounding spaces, giving two messages such as "Need more hints?
		// Get now! " with a trailing space.
		storeHintMessage = ( "Need more hints? Get now! | " + 
			"Difficult? Use a hint! " ).Split('|');
		
		storeMessage = new string[1 ] {"Buy any level pack and remove Ads."};
		// Seven messages, split the same way.
		packageMessages = ("Upgrade level packs! | " +
						"Need more hints? Get now! | " +
						"Upgrade to Pro! Get more levels now! | " + 
						"Need more levels? Get now! | " + 
						"Get more level packs now! | " + 
						"Difficult? Use a hint! | " + 
						"Funny? Be Pro-user!").Split('|');
	}
	
	// 패키지 스토어
	public void setPackageBanner()
	{
		// Integer Random.Range excludes its maximum, so any index from 0 to Length-1 can be
		// picked.
		this.gameObject.GetComponent<tk2dTextMesh>().text = packageMessages[Random.Range(0, packageMessages.Length)];
        this.gameObject.GetComponent<tk2dTextMesh>().Commit();
        SetPositionCheck();
	}
	
	// 힌트 스토어
	public void setHintBanner()
	{
		this.gameObject.GetComponent<tk2dTextMesh>().text = storeHintMessage[Random.Range(0, storeHintMessage.Length)];
        this.gameObject.GetComponent<tk2dTextMesh>().Commit();
        SetPositionCheck();
	}
	
	// 스토어씬(프로유저. 스토어입니다 대화창)
	public void setStoreBanner()
	{
		this.gameObject.GetComponent<tk2dTextMesh>().text = storeMessage[0];
        this.gameObject.GetComponent<tk2dTextMesh>().Commit();
        SetPositionCheck();
	}

    void SetPositionCheck()
    {
        // Banners without a check icon skip positioning.
        if (imgCheck == null)        
            return;
        
        tk2dTextMesh tm = this.gameObject.GetComponent<tk2dTextMesh>();

        Vector2 size = tm.GetMeshDimensionsForString(tm.text);
        // Places the icon half the text width plus 0.5 left of center, keeping y and setting z to
        // 0. A text 4 wide puts it at x -2.5.
        imgCheck.transform.localPosition = Vector3.left * (size.x / 2f + 0.5f) + Vector3.up * imgCheck.transform.localPosition.y;
    }
}
