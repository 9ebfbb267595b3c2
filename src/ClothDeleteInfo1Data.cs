/*
 * Table of ClothDeleteInfo1 rows looked up by their int ID.
 */
using UnityEngine;

public class ClothDeleteInfo1Data : TemplateDict <int, ClothDeleteInfo1>
{
   
}
