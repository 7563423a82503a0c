using System.Collections.Generic;

public class VKEYComparer : IComparer<int[]> {

   public int Compare(int[] a1, int[] a2)
   {
      // Orders arrays ascending by element 0, so {3,…} versus {5,…} returns -2.
      return (a1[0] - a2[0]);
   }
}

public class ScanComparer : IComparer<int[]> {

   public int Compare(int[] a1, int[] a2)
   {
      // Same ordering, but keyed on element 1.
      return (a1[1] - a2[1]);
   }
}
