/*
 * Adds a tag list to a link; the list constructor keeps the caller's list itself.
 */
using System.Collections.Generic;

namespace GarnoRen;

public class LynkPlusTags : Lynk {

    public List<Tag> LynkTags = new List<Tag>();

    public LynkPlusTags() : base() { }
    public LynkPlusTags(List<Tag> p_tagsList) { LynkTags = p_tagsList;}
}
