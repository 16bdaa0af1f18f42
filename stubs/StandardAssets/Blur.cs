// Stand-in for the Standard Assets image effect Blur (not the effect itself): a plain behaviour; nothing is drawn.
using UnityEngine;

public class Blur : MonoBehaviour { }
