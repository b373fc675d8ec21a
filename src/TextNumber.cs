using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Load digit sprites in [0:9] order.
/// </summary>
public class TextNumber : MonoBehaviour {

    public int m_value;

    public ObjectPool m_pool;

    public Sprite[] m_text_sprites; // array of 0 - 9, 0123456789

    public int[] m_suffix;

    public float spacing = 0.01f;

    public Color m_color = Color.white;

    public Color m_flash_color = Color.yellow;

    public Vector3 m_digit_scale = Vector3.one;

    private Color m_current_color = Color.white; // 255,255,255

    public bool m_is_flashing = false;

    private float m_dir = 1f; // direction

    public float m_flash_time = 0.75f; // flash duration

    private  float m_time = 0; // time

	// Use this for initialization
	void Start () {

        m_current_color = m_color; // set the current color
	}
	
	// Update is called once per frame
	void Update () {

        if(m_is_flashing) { // if flashing

            m_time += Time.deltaTime * m_dir; // increment by deltha time depending on direction
            // Time moves back and forth between 0 and m_flash_time, so the colour pulses between
            // m_color and m_flash_color.
            if (m_time > m_flash_time) {
                m_dir = -1f; // switch direction
            } else if (m_time < 0) {
                m_dir = 1f; // reversing it
            }

            m_current_color = Color.Lerp(m_color, m_flash_color, m_time/m_flash_time); // lerp from normal color to flash color with the current time over flash (if flashing)
        }

        // Colour is pushed every frame, so digits added later also pick up the flash colour.
        foreach(SpriteRenderer renderer in GetComponentsInChildren<SpriteRenderer>()) { // foreach row of numbers
            renderer.color = m_current_color; // set the color
        }
	}

    public void resetValue() {
        releaseChildren(); // basically destroy all children
        m_is_flashing = false; // no flashing
        m_current_color = m_color;// no flashing
        m_time = 0;// no flashing
    }

    /// <summary>
    /// Reuses existing digit children, adding pooled ones or returning extras, so that the child
    /// count always matches the digit count before the sprites are set.
    /// </summary>
    public void setValue(int amount){ // set value of how many digits there are
        m_value = amount; // value to amount
        int[] values = getDigitValues(); // ints that are started with the amount

		if (transform.childCount < values.Length) { // if chid count less than values size()
            for(int i = transform.childCount; i < values.Length; i++)  // starting at the end. Go to the amount of digits (i.e for 100 dig it'll be 3 dig meaning it will start at 2)
            {
                spawnNewText(values[i]); // spawn a new added current digit
            }
		}

        if(transform.childCount > values.Length) { // if an extra digit didnt appear, say 105 - 106
            Transform child = null; // child = null
            for(int i = transform.childCount - 1; i >= values.Length; i--) { // start at the end at count - 1
                child = transform.GetChild(i); // child = index i
                // Reparented before the next GetChild so the indices stay valid.
                child.parent = m_pool.m_object_parent; // it's no longer childed
                child.gameObject.SetActive(false); // set to inactive
            }
        }

		for (int i = 0; i < values.Length; i++) { // go through the list of digits 
			transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = m_text_sprites[values[i]]; // add a new child with the index of the digit sprites, yup probably 0123456789
		}

        reposition(); // repsoiton
    }

    private void spawnNewText(int value){

		GameObject child = m_pool.getObject (); // new child is created from pool
		child.transform.position = transform.position; // placemet is content
		child.transform.localScale = m_digit_scale; // scale
		child.transform.parent = transform; // add child
		child.SetActive(true); // active
        child.transform.SetAsLastSibling(); // child is last of self
		SpriteRenderer renderer = child.GetComponent<Renderer>() as SpriteRenderer; // get renderer
		renderer.color = m_current_color; // set color to current
		renderer.sprite = m_text_sprites [value]; // sprite is the digit theone
		renderer.enabled = true; // enable
	}

	private void reposition(){

		int number_of_children = transform.childCount; // count children

		if (number_of_children == 0) { return; } // if 0 child, do nothing

        float width = 0; // width 
        for(int i = 0; i < number_of_children; i++){ // goes through this (index) child
            // Total width is the sum of the digit widths plus the spacing between them; the
            // trailing spacing is taken off on the next line.
            width += transform.GetChild(i).GetComponent<SpriteRenderer>().bounds.size.x + spacing; // width = child size in the x + spacing
        }
        width -= spacing; // - spacing

        // Starting at minus half the total width centres the row on this object.
        width /= -2; // - the width for DIVIDING 2

        Transform child = null; // child is null
        float child_width = 0; // child_width is 0
        for(int i = 0; i < number_of_children; i++) { // goes through in the value of children
            child = transform.GetChild(i); // set child to this iteration"s child
            child_width = child.GetComponent<SpriteRenderer>().bounds.size.x; // get the width of it's size

            // Moves to the digit's centre; the other half of its width and the spacing are added
            // after it is placed.
            width += (child_width + (i==0 ? 0 : spacing)) / 2; // width = width + ((child width) + (is it i include null-space spacing else nothing)) /2 produce a positive number.
            child.localPosition = new Vector3(width, 0, 0); // local position on new vector 3, by the width and 0 and 0 (pos in x)
            width += (child_width + spacing)/2; // width = width + (child_width + spacing)/2
        }

	}

    private int[] getDigitValues() {
        string value_string = m_value.ToString(); // string as the value
        int suffix_length = m_suffix != null ? m_suffix.Length : 0; // get suffix value.length of m_suffix
        int[] return_value = new int[value_string.Length + suffix_length]; // return value = int[value string length + length of suffix]
        for(int i = 0; i < return_value.Length - suffix_length; i++) {
            // Parsing characters assumes m_value is not negative; a minus sign would fail to
            // parse.
            return_value[i] = int.Parse(value_string[i].ToString()); // basically the return value on i is the parse string of the value 
        }
        for(int i = 0; i < suffix_length; i++) {
            return_value[return_value.Length - suffix_length + i] = m_suffix[i]; // append the suffix digits after the value digits
        }
        return return_value;
    }

    private void releaseChildren() {
        List<Transform> children = new List<Transform>(); // list

        // Children are collected first and reparented afterwards, because changing a parent while
        // iterating over the transform would break the loop.
        foreach(Transform t in transform) { // for each transform t in transform
            if(t.gameObject != null) { // if the object is not null
                t.gameObject.SetActive(false); // set the game object for the transform false
                children.Add(t); // add to the children list
            }
        }

        foreach(Transform child in children) { // foreach child in children
            child.parent = m_pool.m_object_parent; // return the child to the pool parent
        }
    }

    private void OnDestroy() {
        releaseChildren(); // when destroyed release the children
    }
}
