/*
 * Shows the inherited MenuData on one line by turning each \n into a space, so "Ctrl\nC" shows as
 * "Ctrl C", and null or empty data gives an empty string.
 */
using System;
using IXVEVO.Omen.Core.UI.Common.Models;

namespace IXVEVO.Omen.KeyboardRemapModule.Models
{
    public class AppliedKeyItem : MenuItem
    {
      
        public String ShowString 
        {
            get
            {
                string rstString = string.Empty;
                if (!String.IsNullOrEmpty(MenuData))
                {
                    rstString = MenuData.Replace("\n", " ");
                }
                return rstString;
            } 
        }
        
    }
}
