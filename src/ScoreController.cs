/*
 * Writes the current score as "Score: N" into the attached Text every frame, after other Updates
 * have changed it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ScoreController : MonoBehaviour
{
    private Text _text;

    void Awake()
    {
        _text = GetComponent<Text>();
        if(_text == null)
        {
            Debug.LogWarning("Score Text Object Was Not Found");
        }
    }

    void LateUpdate()
    {
        BuildString();
    }

    void BuildString()
    {
        _text.text = string.Format("Score: {0}", GameManager.Instance.Score);
    }
}
