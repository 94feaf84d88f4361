/*
 * Swaps a UITexture's image for the one matching the current language index once at Start, then
 * removes itself.
 */
using UnityEngine;

[RequireComponent(typeof(UITexture))]
public class TextureLocalizer : TransCacheBehaviour 
{
    public Texture2D[] mTextures;
    [SerializeField]
    private UITexture mTexture;
    private string mJp;

    public override bool InitCacheField()
    {
        mTexture = GetComponent<UITexture>();

        if (mTextures == null)
        {
            mTextures = new Texture2D[3];
        }

        return true;
    }

    void Awake()
    {
    }

    void Start()
    {
        ApplyLocalize();
        Destroy(this);
    }

    public void ApplyLocalize()
    {
        // The default language keeps the assigned texture, except in debug builds, which also load
        // its slot.
        if (!MyLocalize.IsDefaultLanguage())
        {
            mTexture.mainTexture = mTextures[Global.gi().GetLangIdx()];
        }
        else if (Debug.isDebugBuild)
        {
            mTexture.mainTexture = mTextures[Global.gi().GetLangIdx()];
        }
    }
}
