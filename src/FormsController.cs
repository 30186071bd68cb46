/*
 * Lists the upper slot indices a road form is skipped for when shapes are dealt.
 */
using System.Collections.Generic;
using UnityEngine;

public class FormsController : MonoBehaviour
{
    public List<int> cantBeInSequence;
}
