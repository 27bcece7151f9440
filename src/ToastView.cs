/*
 * Single toast view. Awake destroys the GameObject of any earlier instance and takes its place.
 * ShowText resets the text to the local origin and tweens it up 200 units over 2 seconds in a
 * DOTween sequence, then hides it on completion.
 */
using DG.Tweening;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ToastView : MonoBehaviour
{
    public static ToastView Instance;
    public Text text;
    public Animation ani;
    private Tween textAni;
    
    private void Awake()
    {
        
        if (Instance != null)
        {
            Destroy(Instance.gameObject);
        }
        Instance = this;
        
        text.gameObject.SetActive(false);
    }

    public void ShowText(string content)
    {
        text.text = content;
        text.gameObject.SetActive(true);
        text.gameObject.transform.localPosition = Vector3.zero;

        // A tween still playing is rewound first, so the new sequence starts the text from the
        // origin.
        if (textAni != null && textAni.IsPlaying())
        {
            textAni.Rewind();
        }
        var sequence = DOTween.Sequence();
        sequence.Append(text.transform.DOLocalMoveY(200, 2));
        sequence.onComplete = HideText;
        textAni = sequence;
        
        textAni.Play();
    }

    void HideText()
    {
        text.gameObject.SetActive(false);
    }
}
