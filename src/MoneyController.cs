/*
 * Shows a floating gold amount built from one sprite per digit, then destroys itself after two
 * seconds. Init moves the renderer to the ParticleUp sorting layer and adds a gold prefix sprite.
 * It then adds one child per digit of the value rounded to a whole number.
 */
using System.Collections;
using UnityEngine;

public class MoneyController : BaseController {

    [SerializeField]
    private GameObject numberInstance;


    [SerializeField]
    public Sprite[] numberSprite;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Init(float value)
    {
        base.Init();
        gameObject.GetComponent<MeshRenderer>().sortingLayerName = "ParticleUp";
        GameObject number = Instantiate(numberInstance);
        Sprite s = Resources.Load<Sprite>("Image/gold_number_win");
        number.GetComponent<SpriteRenderer>().sprite = s;
        number.transform.SetParent(gameObject.transform);
        // The "0" format rounds away the decimals; 12.6 becomes "13", giving children with sprites
        // 1 and 3. Each character must be a digit that indexes numberSprite.
        setMoney(value.ToString("0"));
        StartCoroutine(DestroyMoney(2f));
    }

    IEnumerator animationStep2()
    {
        yield return new WaitForSeconds(1.5f);
        TweenScale tScale = TweenScale.Begin(gameObject, 0.25f, new Vector3(0, 0, 0));
        tScale.onFinished.Clear();
    }

    public IEnumerator DestroyMoney(float lifeTime)
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(gameObject);
    }

    public void setMoney(string money)
    {
        foreach (char c in money)
        {
            GameObject number = Instantiate(numberInstance);
            number.GetComponent<SpriteRenderer>().sprite = numberSprite[int.Parse(c.ToString())];
            number.transform.SetParent(gameObject.transform);
        }
    }
}
