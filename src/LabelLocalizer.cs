using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class LabelLocalizer : TransCacheBehaviour
{
	public string mKey;

	[SerializeField]
	private UILabel mLabel;

	public bool mDontDestroy;
	private string mJp;

	public override bool InitCacheField()
	{
		mLabel = GetComponent<UILabel> ();
		return true;
	}

	void Awake()
	{

	}

	// Use this for initialization
	void Start () 
	{
		// The authored text is kept only when the component stays; otherwise it removes itself
		// after one pass.
		if(mDontDestroy)
		{
			mJp = mLabel.text;
		}
		ApplyLocalize ();

		if(!mDontDestroy)
		{
			Destroy (this);
		}
	}

	public void ApplyLocalize()
	{
		// The authored text stays in the default language, except in debug builds, where it is
		// always replaced by the lookup; a label that stays gets its kept authored text back.
		if (!MyLocalize.IsDefaultLanguage ())
		{
			mLabel.text = MyLocalize.Get (mKey);
		}
		else if(Debug.isDebugBuild)
		{
			mLabel.text = MyLocalize.Get (mKey);
		}
		else if(mDontDestroy)
		{
			mLabel.text = mJp;
		}
	}
}
