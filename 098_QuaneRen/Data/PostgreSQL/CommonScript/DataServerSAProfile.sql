/* No rows: the jobs of the data layer need none; the parts that read this data add them. */
