/*
 * Keeps one image slot per numbered script layer and animates its transitions. doImage,
 * doFreeimage, doLayopt and doMoveanim take parsed tag attributes. doImage and doFreeimage only
 * record a new target image or a fade-out in an SLayer entry, and Update then steps the fade one
 * frame at a time and destroys finished images. Each SLayer holds the shown image (layer), the
 * incoming one (next), a frame counter whose sign selects crossfade (positive) or fade-out
 * (negative), and the fade settings that later tags inherit. Each image is a prefab instance whose
 * child UITexture is tracked, so removal destroys the parent object.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class LayerManager : MonoBehaviour
{
    /// <summary>
    /// Fade directions accepted by the fadetype attribute; in doImage, eAlpha selects a one-frame
    /// default transition and eUp or eDown selects the vertical default fade distance.
    /// </summary>
    public enum eFadeType
    {
        eAlpha = 0,
        eLeft = 1,
        eRight = 2,
        eUp = 3,
        eDown = 4
    }

    /// <summary>
    /// 操作せず
    /// </summary>
    private const int SHITEI_N = -99999;
    private const int FADE = 1;

    /// <summary>
    /// フェードタイプの材質非依存性?
    /// </summary>
    private const int FADE_DEFAULT_NONALPHA = 8;

    /// <summary>
    /// レイヤーマネージャの辞書
    /// </summary>
    private Dictionary<int, SLayer> mLayers = new Dictionary<int, SLayer>();

    /// <summary>
    /// テストの文字列をフェードタイプに変換する
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private int strToFadeType(string str)
    {
        // Unknown strings fall through to SHITEI_N, so a misspelled fadetype counts as not given
        // and the layer's stored or default type is used.
        if (str == "alpha")
        {
            return (int)eFadeType.eAlpha;
        }
        else if (str == "left")
        {
            return (int)eFadeType.eLeft;
        }
        else if (str == "right")
        {
            return (int)eFadeType.eRight;
        }
        else if (str == "up")
        {
            return (int)eFadeType.eUp;
        }
        else if (str == "down")
        {
            return (int)eFadeType.eDown;
        }
        return SHITEI_N;
    }

    /// <summary>
    /// 描画処理
    /// </summary>
    private void Update()
    {
        // Entries to remove are gathered first and removed after the loop, because removing from
        // mLayers while enumerating it throws InvalidOperationException.
        Dictionary<int, SLayer> destroyKeys = new Dictionary<int, SLayer>();

        foreach (KeyValuePair<int, SLayer> kv in mLayers)
        {
            // Other methods assign fields through mLayers[layer], which requires SLayer to be a
            // reference type, so changes made through l update the stored entry.
            var l = kv.Value;
            // A negative count is a fade-out started by doFreeimage.
            if (l.count < 0)
            {
                l.count--;
                // Fade-out starts at -1, so after transitionTime - 1 more frames the layer is
                // removed; a transitionTime of 1 or less is removed on the first frame.
                if (l.count <= -l.transitionTime)
                {
                    destroyKeys.Add(kv.Key, kv.Value);
                }
                else
                {
                    // Multiplying before dividing keeps integer precision; with alpha 255 and
                    // transitionTime 8, the first frame moves count from -1 to -2 and gives 255 *
                    // 6 / 8 = 191.
                    int alpha = (l.alpha * (l.count + l.transitionTime) / l.transitionTime);
                    l.layer.alpha = Util.Normal(alpha);
                }
            }
            else if (l.count > 0)
            {
                // A positive count is a crossfade started by doImage, counting down from
                // transitionTime to 0.
                l.count--;
                // The incoming image rises while the current one falls; with alpha 255 and
                // transitionTime 4, count goes from 4 to 3, next gets 255 * 1 / 4 = 63 and layer
                // gets 255 * 3 / 4 = 191.
                int alpha = (l.alpha * (-l.count + l.transitionTime) / l.transitionTime);
                l.next.alpha = Util.Normal(alpha);

                alpha = (l.alpha * (l.count) / l.transitionTime);

                // A freshly created entry has only next, so layer is null here.
                if (l.layer)
                {
                    l.layer.alpha = Util.Normal(alpha);
                }

                // At zero the old image's prefab instance is destroyed and the incoming image
                // becomes current, leaving the entry idle with count 0.
                if (l.count == 0)
                {
                    if (l.layer)
                        GameObject.Destroy(l.layer.transform.parent.gameObject);
                    l.layer = l.next;
                    l.next = null;
                }
            }
        }

        // Both slots of each finished fade-out are destroyed before the entry is dropped.
        foreach (var v in destroyKeys)
        {
            if (v.Value.layer)
                GameObject.Destroy(v.Value.layer.transform.parent.gameObject);

            if (v.Value.next)
                GameObject.Destroy(v.Value.next.transform.parent.gameObject);

            mLayers.Remove(v.Key);
        }
    }

    /// <summary>
    /// クリーンアップ処理
    /// </summary>
    public void OnDestroy()
    {
        // Destroys every tracked prefab instance when the manager goes away; the dictionary itself
        // is not cleared.
        foreach (KeyValuePair<int, SLayer> kv in mLayers)
        {
            if (kv.Value.layer)
                GameObject.Destroy(kv.Value.layer.transform.parent.gameObject);

            if (kv.Value.next)
                GameObject.Destroy(kv.Value.next.transform.parent.gameObject);
        }
    }


    /// <summary>
    /// イメージを生成する
    /// </summary>
    /// <param name="attributes"></param>
    public void doImage(Dictionary<string, string> attributes)
    {
        // Each setting starts at SHITEI_N, meaning not given; after parsing, each value still
        // unset is taken from the layer's current image or from fixed defaults.
        int l = SHITEI_N;
        int t = SHITEI_N;

        int x = SHITEI_N;
        int y = SHITEI_N;

        string storage = string.Empty;

        int layer = SHITEI_N;
        // depth has no attribute of its own; it becomes the current image's z or -layer.
        float depth = SHITEI_N;

        int time = SHITEI_N;
        int fadetype = SHITEI_N;
        bool fliplr = false;
        bool flipud = false;
        int alpha = SHITEI_N;
        int bright = SHITEI_N;

        int fadedistance = SHITEI_N;

        // Unknown keys are ignored, and int.Parse throws FormatException on a non-integer value.
        // time and fadetime set the same variable, so whichever is enumerated later wins.
        foreach (KeyValuePair<string, string> kv in attributes)
        {
            // top and left give the image's top-left corner, x and y its center; converting a
            // corner to a center needs a texture size and is done below.
            if (kv.Key == "top")
            {
                t = int.Parse(kv.Value);
            }
            else if (kv.Key == "left")
            {
                l = int.Parse(kv.Value);
            }
            else if (kv.Key == "x")
            {
                x = int.Parse(kv.Value);
            }
            else if (kv.Key == "y")
            {
                y = int.Parse(kv.Value);
            }
            else if (kv.Key == "pos")
            {
                // Named positions map to fixed centers, all with y 300; an unknown name leaves x
                // and y unchanged.
                Dictionary<string, Vector2> dic = new Dictionary<string, Vector2>();
                dic["left"] = new Vector2(200, 300);
                dic["left_center"] = new Vector2(300, 300);
                dic["center"] = new Vector2(400, 300);
                dic["right_center"] = new Vector2(500, 300);
                dic["right"] = new Vector2(600, 300);
                if (dic.ContainsKey(kv.Value))
                {
                    Vector2 v = dic[kv.Value];
                    x = (int)v.x;
                    y = (int)v.y;
                }
            }
            else if (kv.Key == "storage")
            {
                storage = kv.Value;
            }
            else if (kv.Key == "layer")
            {
                // base and back both map to layer -1, which gets depth 1 by default below.
                if (kv.Value == "base" || kv.Value == "back")
                {
                    layer = -1;
                }
                else
                {
                    layer = int.Parse(kv.Value);
                }
            }
            else if (kv.Key == "time")
            {
                time = int.Parse(kv.Value);
            }
            else if (kv.Key == "fadetime")
            {
                time = int.Parse(kv.Value);
            }
            else if (kv.Key == "fadetype")
            {
                fadetype = strToFadeType(kv.Value);
            }
            else if (kv.Key == "fadedistance")
            {
                fadedistance = int.Parse(kv.Value);
            }
            else if (kv.Key == "fliplr")
            {
                fliplr = kv.Value == "true";
            }
            else if (kv.Key == "flipud")
            {
                flipud = kv.Value == "true";
            }
            else if (kv.Key == "alpha")
            {
                alpha = int.Parse(kv.Value);
            }
            else if (kv.Key == "bright")
            {
                bright = int.Parse(kv.Value);
            }
        }
        // Returns without effect when storage cannot be loaded, also on a layer that already
        // shows an image.
        Texture2D texture = (Texture2D)Resources.Load(storage, typeof(Texture2D));
        if (!texture)
        {

            return;
        }
        bool inheritedFromLayer = false;
        // 出力レイヤーに既に画像がある場合
        if (mLayers.ContainsKey(layer))
        {
            // どちらか分からないが・・・
            if (mLayers[layer].layer || mLayers[layer].next)
            {
                // The shown image is preferred; during a crossfade into a new entry, which has no
                // current image, the incoming one supplies the inherited values.
                UITexture tex = mLayers[layer].layer;
                if (!tex)
                {
                    tex = mLayers[layer].next;
                }


                // When left is given it wins over an explicit x, and the center uses the width of
                // the image already on the layer, not the new texture's; when only x is given it
                // is kept.
                if (l == SHITEI_N && x == SHITEI_N)
                {
                    x = (int)tex.transform.localPosition.x;
                }
                else if (l != SHITEI_N)
                {
                    x = l + tex.mainTexture.width / 2;
                }

                if (t == SHITEI_N && y == SHITEI_N)
                {
                    y = (int)tex.transform.localPosition.y;
                }
                else if (t != SHITEI_N)
                {
                    y = t + tex.mainTexture.height / 2;
                }

                // Keeps the z of the current image so a replacement stays at the same depth.
                if (depth == SHITEI_N)
                {
                    depth = (int)tex.transform.localPosition.z;
                }


                // time, fadetype, fadedistance and alpha come from the settings stored by the last
                // doImage, doFreeimage or doLayopt on this layer.
                if (time == SHITEI_N)
                {
                    time = mLayers[layer].transitionTime;
                }

                if (fadetype == SHITEI_N)
                {
                    fadetype = mLayers[layer].fadeType;
                }

                if (fadedistance == SHITEI_N)
                {
                    fadedistance = mLayers[layer].fadeDistance;
                }

                if (alpha == SHITEI_N)
                {
                    alpha = mLayers[layer].alpha;
                }

                if (bright == SHITEI_N)
                {
                    // Brightness is recovered from the grayscale of the current image's color,
                    // which doImage and doLayopt set to a gray.
                    bright = Util.InvNormal(tex.color.grayscale);
                }
                inheritedFromLayer = true;
            }
        }
        // Reached for a new layer, or for an entry that holds neither image.
        if (!inheritedFromLayer)
        {
            int w = texture.width;
            int h = texture.height;

            // 画像を直接中心座標で指定
            if (x == SHITEI_N && l != SHITEI_N)
            {
                // Example: left 100 with a 200-pixel-wide texture gives center x 200.
                x = l + w / 2;
            }
            else if (x == SHITEI_N)
            {
                // 400 and 300 match the center entry of the pos table.
                x = 400;
            }

            // 画像を直接中心座標で指定
            if (y == SHITEI_N && t != SHITEI_N)
            {
                y = t + h / 2;
            }
            else if (y == SHITEI_N)
            {
                y = 300;
            }

            if (depth == SHITEI_N)
            {
                // Example: layer 3 gets z -3 and the base layer gets z 1.
                depth = -layer;
            }

            if (fadetype == SHITEI_N)
            {
                fadetype = (int)eFadeType.eAlpha;
            }
            if (time == SHITEI_N)
            {
                // An alpha fade defaults to a one-frame switch, other types to
                // FADE_DEFAULT_NONALPHA frames, since Update advances count once per frame.
                if (fadetype == (int)eFadeType.eAlpha)
                {
                    time = 1;
                }
                else
                {
                    time = FADE_DEFAULT_NONALPHA;
                }
            }

            if (alpha == SHITEI_N)
            {
                alpha = 255;
            }

            if (bright == SHITEI_N)
            {
                bright = 255;
            }

            if (fadedistance == SHITEI_N)
            {
                // Vertical fades default to a distance of 600 and horizontal ones to 800.
                if ((fadetype == (int)eFadeType.eUp) || (fadetype == (int)eFadeType.eDown))
                {
                    fadedistance = 600;
                }
                else
                {
                    fadedistance = 800;
                }
            }
        }

        // The prefab instance is parented to the NovelPanel object and its child UITexture shows
        // the image; later removals destroy the whole instance.
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/NovelEngine/NovelUITexture"), Vector3.zero, Quaternion.identity);

        Util.SetParentWithLocal(obj, GameObject.Find("NovelPanel"));
        obj.transform.localScale = Vector3.one;

        var img = obj.transform.FindChild("UITexture").GetComponent<UITexture>();
        img.mainTexture = texture;
        img.transform.localPosition = new Vector3(x, y, depth);
        // Local scale is set to the texture's width and height in pixels.
        img.transform.localScale = new Vector3(img.mainTexture.width, img.mainTexture.height, 1f);
        // Requires a NovelEngine component on this object's parent.
        transform.parent.GetComponent<NovelEngine>().SetNextImageStorage(storage);

        // Left-right flipping is a 180° y rotation, up-down flipping is a v-inverted uvRect; with
        // both the rotation is combined with an inverted uvRect.
        if (fliplr)
        {
            if (flipud)
            {
                img.uvRect = new Rect(0f, 1f, 1f, -1f);
                img.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
            else
            {
                img.uvRect = new Rect(0f, 0f, 1f, 1f);
                img.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
        }
        else if (flipud)
        {
            img.uvRect = new Rect(0f, 1f, 1f, -1f);
            img.transform.localRotation = Quaternion.identity;
        }
        else
        {
            img.uvRect = new Rect(0f, 0f, 1f, 1f);
            img.transform.localRotation = Quaternion.identity;
        }

        // bright becomes a gray tint through Util.Normal; alpha starts at 0 so Update fades the
        // image in.
        img.color = SoldanexColor.Gray(Util.Normal(bright));
        img.alpha = 0f;

        if (mLayers.ContainsKey(layer))
        {
            // A crossfade still in progress is cut short: the old image is destroyed at once and
            // the half-faded incoming one becomes current, so the new image fades in over it.
            if (mLayers[layer].next)
            {
                if (mLayers[layer].layer)
                    GameObject.Destroy(mLayers[layer].layer.transform.parent.gameObject);
                mLayers[layer].layer = mLayers[layer].next;
            }
            // 既にレイヤに画像のデータが入っている。
            mLayers[layer].next = img;
            mLayers[layer].fadeType = fadetype;
            mLayers[layer].transitionTime = time;
            mLayers[layer].alpha = alpha;
            mLayers[layer].fadeDistance = fadedistance;
            // Setting count to time starts a crossfade that Update runs over time frames.
            mLayers[layer].count = time;
            mLayers[layer].changeToNext(time);
        }
        else
        {
            // A new entry has no current image, so Update fades next in over nothing.
            SLayer sl = new SLayer();

            sl.next = img;
            sl.count = time;
            sl.fadeType = fadetype;
            sl.transitionTime = time;
            sl.fadeDistance = fadedistance;
            sl.changeToNext(time);
            sl.alpha = alpha;

            mLayers.Add(layer, sl);
        }
    }

    /// <summary>
    /// フリーフォームイメージを生成する
    /// </summary>
    /// <param name="attributes"></param>
    public void doFreeimage(Dictionary<string, string> attributes)
    {
        // Defaults to layer 0; here only base maps to -1, while doImage also accepts back.
        int time = SHITEI_N;
        int layer = 0;

        int fadetype = SHITEI_N;
        int fadedistance = SHITEI_N;


        foreach (KeyValuePair<string, string> kv in attributes)
        {
            if (kv.Key == "layer")
            {
                if (kv.Value == "base")
                {
                    layer = -1;
                }
                else
                {
                    layer = int.Parse(kv.Value);
                }
            }
            else if (kv.Key == "time")
            {
                time = int.Parse(kv.Value);
            }
            else if (kv.Key == "fadetime")
            {
                time = int.Parse(kv.Value);
            }
            else if (kv.Key == "fadetype")
            {
                fadetype = strToFadeType(kv.Value);
            }
            else if (kv.Key == "fadedistance")
            {
                fadedistance = int.Parse(kv.Value);
            }
        }

        // There is nothing to fade on a layer that was never given an image.
        if (!mLayers.ContainsKey(layer))
        {
            return;
        }

        // Given fade settings replace the stored ones, so later doImage calls on this layer
        // inherit them.
        if (fadetype != SHITEI_N)
        {
            mLayers[layer].fadeType = fadetype;
        }

        if (time != SHITEI_N)
        {
            mLayers[layer].transitionTime = time;
        }

        if (fadedistance != SHITEI_N)
        {
            mLayers[layer].fadeDistance = fadedistance;
        }

        // A pending crossfade is completed at once so that only one image is faded out.
        if (mLayers[layer].next)
        {
            if (mLayers[layer].layer)
                GameObject.DestroyObject(mLayers[layer].layer.transform.parent.gameObject);
            mLayers[layer].layer = mLayers[layer].next;
        }
        // An entry with no image is dropped instead of faded.
        if (!mLayers[layer].layer)
        {
            mLayers.Remove(layer);
            return;
        }
        mLayers[layer].changeToNext(mLayers[layer].transitionTime);
        // count -1 starts the fade-out; Update removes the entry and its images once count reaches
        // -transitionTime.
        mLayers[layer].count = -1;
    }

    /// <summary>
    /// レイヤーオプション
    /// </summary>
    /// <param name="attributes"></param>
    public void doLayopt(Dictionary<string, string> attributes)
    {
        // Defaults are layer 0 and time 0, so a tag without time applies its changes immediately.
        int layer = 0;
        int time = 0;

        foreach (KeyValuePair<string, string> kv in attributes)
        {
            if (kv.Key == "layer")
            {
                if (kv.Value == "base")
                {
                    layer = -1;
                }
                else
                {
                    layer = int.Parse(kv.Value);
                }
            }
            else if (kv.Key == "time")
            {
                time = int.Parse(kv.Value);
            }
        }

        if (!mLayers.ContainsKey(layer))
        {
            return;
        }

        SLayer sl = mLayers[layer];

        // A time of 0 or less sets colors directly; a positive time tweens them over
        // Util.Sec(time).
        if (time <= 0)
        {
            if (sl.layer)
            {
                if (attributes.ContainsKey("bright"))
                {
                    sl.layer.color = SoldanexColor.GetColorWithAlpha(SoldanexColor.Gray(Util.Normal(int.Parse(attributes["bright"])))
                        , sl.layer.color);
                }
                if (attributes.ContainsKey("alpha"))
                {
                    // sl.alpha is stored as well as applied, so the next crossfade or fade-out on
                    // this layer scales to it.
                    sl.alpha = int.Parse(attributes["alpha"]);
                    sl.layer.color = new Color(sl.layer.color.r, sl.layer.color.g, sl.layer.color.b, Util.Normal(sl.alpha));
                }
            }

            // The incoming image receives the same changes as the current one.
            if (sl.next)
            {
                if (attributes.ContainsKey("bright"))
                {
                    sl.next.color = SoldanexColor.GetColorWithAlpha(SoldanexColor.Gray(Util.Normal(int.Parse(attributes["bright"])))
                        , sl.next.color);
                }
                if (attributes.ContainsKey("alpha"))
                {
                    sl.alpha = int.Parse(attributes["alpha"]);
                    sl.next.color = new Color(sl.next.color.r, sl.next.color.g, sl.next.color.b, Util.Normal(sl.alpha));
                }
            }
        }
        else
        {
            if (sl.layer)
            {
                Color col;
                if (attributes.ContainsKey("bright"))
                {
                    col = SoldanexColor.Gray(Util.Normal(int.Parse(attributes["bright"])));
                    // The tween target keeps the image's current alpha so that a brightness change
                    // does not also fade it.
                    col.a = sl.layer.alpha;
                    TweenColor.Begin(sl.layer.gameObject, Util.Sec(time), col);
                }
                if (attributes.ContainsKey("alpha"))
                {
                    sl.alpha = int.Parse(attributes["alpha"]);
                    TweenAlpha.Begin(sl.layer.gameObject, Util.Sec(time), Util.Normal(sl.alpha));
                }
            }

            if (sl.next)
            {
                Color col;
                if (attributes.ContainsKey("bright"))
                {
                    col = SoldanexColor.Gray(Util.Normal(int.Parse(attributes["bright"])));
                    col.a = sl.next.alpha;

                    TweenColor.Begin(sl.next.gameObject, Util.Sec(time), col);
                }
                if (attributes.ContainsKey("alpha"))
                {
                    sl.alpha = int.Parse(attributes["alpha"]);
                    TweenAlpha.Begin(sl.next.gameObject, Util.Sec(time), Util.Normal(sl.alpha));
                }
            }
        }
    }

    public void doMoveanim(Dictionary<string, string> attributes)
    {
        int layer = 0;
        foreach (KeyValuePair<string, string> kv in attributes)
        {
            if (kv.Key == "layer")
            {
                if (kv.Value == "base")
                {
                    layer = -1;
                }
                else
                {
                    // TryParse leaves layer at 0 for a non-numeric value, so such a tag animates
                    // layer 0.
                    int.TryParse(kv.Value, out layer);
                }
            }
        }

        if (mLayers.ContainsKey(layer))
        {
            SLayer sl = mLayers[layer];

            if (sl.layer)
            {
                // Only an entry with a current image is animated.
                sl.setMoveanim(attributes);
            }
        }

        // The base layer also moves each panel's Back child and the main camera; the caller's
        // attributes dictionary is modified and ends with layer set to SceneCamera.
        if (layer == -1)
        {
            // ノベルシーン以外のカメラもいじる
            attributes["layer"] = "PanelBack";
            doMoveanimOutOfNovelEngine(attributes);
            attributes["layer"] = "SceneCamera";
            doMoveanimOutOfNovelEngine(attributes);
        }
    }

    /// <summary>
    /// カメラに再生するアニメーションを入れる（本来の座標ベースから指定したアニメーションのぶんだけ動く。
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="clip"></param>
    /// <returns></returns>
    public IEnumerator ApplyMoveanimClipToCamera(GameObject camera, AnimationClip clip)
    {
        // A temporary object at the origin plays the clip, so its local position can be read each
        // frame as an offset.
        GameObject dummy = new GameObject();
        dummy.transform.position = Vector3.zero;
        dummy.transform.rotation = Quaternion.identity;
        dummy.transform.localScale = Vector3.one;
        SoldanexAnim.PlayClip(dummy, clip, PlayMode.StopAll);

        Vector3 trueEuler = camera.transform.localRotation.eulerAngles;

        while (dummy.GetComponent<Animation>().isPlaying)
        {
            var localPos = dummy.transform.localPosition;

            // Position maps to rotation: y drives pitch and x drives yaw, scaled by 1/5; a clip
            // position of (10, 5) turns the camera by (1, 2, 0) degrees from its starting
            // rotation.
            Vector3 relEuler = new Vector3(localPos.y, dummy.transform.localPosition.x, 0f);

            camera.transform.localRotation = Quaternion.Euler(trueEuler + relEuler / 5f);
            yield return new WaitForEndOfFrame();
        }

        // Restores the starting rotation and destroys the temporary object.
        camera.transform.localRotation = Quaternion.Euler(trueEuler);
        GameObject.Destroy(dummy);
    }

    /// <summary>
    /// ノベルエンジン以外の部分に影響する移動アニメーションを適用する。
    /// </summary>
    /// <param name="attributes"></param>
    private void doMoveanimOutOfNovelEngine(Dictionary<string, string> attributes)
    {
        // Only the last layer key counts; PanelBack and SceneCamera are the recognized values, and
        // anything else does nothing.
        string layer = string.Empty;

        foreach (KeyValuePair<string, string> kv in attributes)
        {
            if (kv.Key == "layer")
            {
                layer = kv.Value;
            }
        }

        if (layer == "PanelBack")
        {
            AnimationClip anim = SLayer.getMoveanimClip(attributes);
            if (anim)
            {
                // Each NGUIPanelManager in the scene that has a child named Back gets the clip as
                // a relative animation.
                NGUIPanelManager[] findPanelManagers = (NGUIPanelManager[])FindObjectsOfType(typeof(NGUIPanelManager));
                foreach (NGUIPanelManager npm in findPanelManagers)
                {
                    Transform back_t = npm.transform.FindChild("Back");
                    if (back_t)
                    {
                        AnimationManager.PlayOnceRelativeAnimation(back_t.gameObject, anim, true, false);
                    }
                }
            }
        }
        else if (layer == "SceneCamera")
        {
            AnimationClip anim = SLayer.getMoveanimClip(attributes);
            if (anim && Camera.main)
            {
                // The camera rotation runs as a coroutine on this component, so it stops if this
                // object is destroyed or deactivated.
                StartCoroutine(ApplyMoveanimClipToCamera(Camera.main.gameObject, anim));
            }
        }
    }
}
